using Xunit;

namespace AlgoritmoDijkstraWPF.Tests
{
    public class DijkstraTests
    {
        const int INF = int.MaxValue;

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
            // Come in GeneraMatrice: il nodo 0 con costo 0, gli altri a infinito.
            Dijkstra.Nodo[] grafo = new Dijkstra.Nodo[4];
            grafo[0] = new Dijkstra.Nodo(0, 0, null);
            for (int i = 1; i < 4; i++)
                grafo[i] = new Dijkstra.Nodo(i, INF, null);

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
