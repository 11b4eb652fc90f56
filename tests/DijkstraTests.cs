using Xunit;

namespace AlgoritmoDijkstraWPF.Tests
{
    public class DijkstraTests
    {
        const int INF = int.MaxValue;

        /// <summary>
        /// Prepara il grafo come fa <c>GeneraMatrice</c>: il nodo 0 con costo 0, gli altri a infinito.
        /// </summary>
        static Dijkstra.Nodo[] Grafo(int N)
        {
            Dijkstra.Nodo[] grafo = new Dijkstra.Nodo[N];
            grafo[0] = new Dijkstra.Nodo(0, 0, null);
            for (int i = 1; i < N; i++)
                grafo[i] = new Dijkstra.Nodo(i, INF, null);
            return grafo;
        }

        /// <summary>
        /// Il nodo 1 si raggiunge più a buon mercato passando per il nodo 2; il nodo 3 non ha archi.
        /// </summary>
        [Fact]
        public void Risolvi_TrovaIlPercorsoMinimoELasciaIrraggiungibileIlNodoIsolato()
        {
            int[,] matrice =
            {
                { 0,   4,   1,   INF },
                { 4,   0,   2,   INF },
                { 1,   2,   0,   INF },
                { INF, INF, INF, 0 },
            };
            Dijkstra.Nodo[] grafo = Grafo(4);

            Dijkstra.Risolvi(matrice, grafo, 4);

            Assert.Equal(3, grafo[1].costo);
            Assert.Equal(2, grafo[1].prec);
            Assert.Equal(1, grafo[2].costo);
            Assert.Equal(0, grafo[2].prec);
            Assert.Equal(INF, grafo[3].costo);
            Assert.Null(grafo[3].prec);
        }
    }
}
