using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using Svg;

namespace AlgoritmoDijkstraWPF
{
    internal class Dijkstra
    {
        public struct Nodo
        {
            public int id;
            public long costo;
            public int? prec;
            public bool processato;

            public Nodo(int i, int c, int? p)
            {
                id = i;
                costo = c;
                prec = p;
                processato = false;
            }
        }

        public static void Risolvi(int[,] mat, Nodo[] grafo, int N)
        {
            Priority_Queue.SimplePriorityQueue<Nodo> Q = new Priority_Queue.SimplePriorityQueue<Nodo>();

            Q.Enqueue(grafo[0], grafo[0].costo);
            while (Q.Count != 0)
            {
                // The queue holds struct copies. A node enqueued several times comes back with the
                // cost it had then, and a stale copy's higher cost cannot lower any neighbour.
                Nodo n = Q.Dequeue();
                int indice = n.id;
                Console.WriteLine("Estratto nodo {0}", indice);

                for (int i = 0; i < N; i++)
                {
                    if (!grafo[i].processato)
                    {
                        Console.WriteLine("Processando nodo {0}", i);
                        // Costs are summed as long so adding an int.MaxValue edge cannot overflow.
                        // With a missing edge, 0 + 2147483647 is not below an unreached node's
                        // 2147483647, so it never relaxes.
                        long temp = n.costo + mat[indice, i];
                        Console.WriteLine("costo = {0} + {1}", n.costo, mat[indice, i]);
                        if (temp < grafo[i].costo)
                        {
                            grafo[i].costo = temp;
                            grafo[i].prec = indice;
                            // This enqueues a copy holding the new cost, leaving older entries for
                            // the same node in the queue.
                            Q.Enqueue(grafo[i], grafo[i].costo);
                        }
                    }

                    grafo[indice].processato = true;
                }
            }
        }
    }

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        string MatriceAd;
        int ImmagineCorrente = 1;
        public const string Endpoint = "https://quickchart.io/graphviz?width=800&height=800&graph=graph{";

        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Mostra il dialog per cercare un file, ne legge il testo e chiama <c>GeneraMatrice</c>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_open_file_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog =
                new OpenFileDialog { Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*" };

            try
            {
                if (openFileDialog.ShowDialog() == true)
                    MatriceAd = File.ReadAllText(openFileDialog.FileName);
                else
                    return;
            }
            catch (IOException ex)
            {
                lbl_errore.Content = ex.Message;  
                return;
            }
            GeneraMatrice();
        }

        /// <summary>
        /// Alloca una nuova matrice a partire dalla stringa <c>MatriceAd</c>, applica l'algoritmo e avvia lo scaricamento del grafo.
        /// </summary>
        private void GeneraMatrice()
        {
            string[] righe = MatriceAd.TrimEnd().Split('\n');
            int N = righe[0].Split(' ').Length;
            if (righe.Length != N)
            {
                lbl_errore.Content = "Errore: la matrice non è quadrata!";
                return;
            }


            int[,] matrice = new int[N, N];
            try
            {
                for (int i = 0; i < N; i++)
                {
                    string[] valori = righe[i].Split(' ');
                    for (int j = 0; j < N; j++)
                    {
                        // -1 è \infty
                        matrice[i, j] = Convert.ToInt32(valori[j]) == -1 ? int.MaxValue : Convert.ToInt32(valori[j]);
                    }
                }
            }
            catch (Exception ex)
            {
                // Valore non numerico, spazi doppi o riga più corta della prima
                lbl_errore.Content = ex.Message;
                return;
            }

            Dijkstra.Nodo[] grafo = new Dijkstra.Nodo[N];
            // Node 0 is always the source: cost 0 and no predecessor.
            grafo[0] = new Dijkstra.Nodo(0, 0, null);
            for (int i = 1; i < N; i++)
                grafo[i] = new Dijkstra.Nodo(i, int.MaxValue, null);

            Dijkstra.Risolvi(matrice, grafo, N);

            string grafo_txt = "";

            // Archi
            for (int i = 0; i < N; i++)
            {
                for (int j = 0; j < N; j++)
                {
                    // A null prec never equals i, so the source and unreached nodes emit no edge.
                    // The label is the total cost from node 0 to j, not the weight of that single
                    // edge.
                    if (grafo[j].prec == i)
                        grafo_txt += string.Format("{0}--{1} [taillabel={2}] ", i, j, grafo[j].costo);
                }
            }

            // Closes the brace opened at the end of Endpoint.
            grafo_txt += "}";

            string URL = Endpoint + grafo_txt;

            // Pulisci label da eventuali errori
            lbl_errore.Content = "";


            // Runs in the background so the download does not block the UI. ScaricaImmagine
            // reports its own errors through the Dispatcher.
            Task.Factory.StartNew(() => ScaricaImmagine(URL));
        }

        /// <summary>
        /// Effettua una richiesta a QuickCharts per generare un'immagine dal grafo generato con l'algoritmo,
        /// lo scarica e lo mostra a schermo
        /// </summary>
        /// <remarks>
        /// Questa funzione deve essere chiamata in un thread separato, dato che <see cref="img"/>, che è alloggiato
        /// nel thread principale, deve essere aggiornata
        /// </remarks>
        /// <param name="URL">l'URL di partenza</param>
        private void ScaricaImmagine(string URL)
        {
            (int Width, int Height) DimensioniImg = default;
            const int DimensioniTarget = 800;
            // Un file temporaneo per ogni scaricamento, così due scaricamenti insieme non si sovrascrivono
            string PathnameSVG = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".svg");
            // The path is relative to the working directory. The counter and Unix seconds keep the
            // file names distinct.
            string PathnamePNG = string.Format("../../../../output-grafi/grafo{0}-{1}.png",
                                                ImmagineCorrente,
                                                DateTimeOffset.Now.ToUnixTimeSeconds());

            try
            {
                // Svuota l'immagine
                /*
                 * Senza di questo, il file temporaneo rimane bloccato a causa del fatto che l'immagine stessa lo usa;
                 * quindi, per cancellarlo, dobbiamo "svuotarla" prima.
                 * 
                 * https://stackoverflow.com/a/12262798
                 */
                Dispatcher.Invoke(() => img.Source = null);

                // Scarica le SVG
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(URL, PathnameSVG);
                }

                // Leggi file appena scaricato
                SvgDocument svgDoc = SvgDocument.Open(PathnameSVG);

                // Crea una copia temporanea, per ottenere le dimensioni dell'immagine originale
                using (Bitmap dummy = svgDoc.Draw())
                {
                    int width = dummy.Width,
                        height = dummy.Height;
                    if (width != DimensioniTarget)
                    {
                        // Assumiamo per comodità, senza controlli, che Width sia minore di Height
                        width = DimensioniTarget;

                        // This keeps the aspect ratio with integer division: 600x900 becomes 800 x
                        // (800*900/600) = 800x1200.
                        height = DimensioniTarget * height / dummy.Width;
                    }

                    DimensioniImg.Width = width;
                    DimensioniImg.Height = height;

                    // Genera bitmap
                    using (Bitmap pngImg = svgDoc.Draw(width, height))
                    {
                        // Salva
                        pngImg.Save(PathnamePNG, System.Drawing.Imaging.ImageFormat.Png);
                    }

                }

                File.Delete(PathnameSVG);

                // Mostra
                Dispatcher.Invoke(() =>
                {
                    // This scales the control to the PNG's ratio: width 500 with an 800x1200 image
                    // gives a height of 750.
                    img.Height = img.Width * DimensioniImg.Height / DimensioniImg.Width;
                    img.Source = new BitmapImage(new Uri(Path.GetFullPath(PathnamePNG),
                                                                       UriKind.Absolute));


                    // Mostra file scaricato
                    lbl_downloaded.Content = "Immagine scaricata in " + Path.GetFullPath(PathnamePNG);

                });

                // This is reached only on success, so a failed download reuses the same number.
                ImmagineCorrente++;
            }
            catch (Exception err)
            {
                Dispatcher.Invoke(() => lbl_errore.Content = err.Message);
            }
        }
    }
}
