/*
 * Holds one word with its start cell and direction code and writes its letters onto the board of
 * the Sopa it was given. meterEnTablero is the only method that changes anything, and the others
 * return the stored values.
 */
namespace BrainO
{
    public class Palabra
    {
        private int linea;
        private int col;
        /// <summary>
        /// One of the Orientacion codes from 0 to 7; any other value makes meterEnTablero write
        /// nothing.
        /// </summary>
        private int orientacion;
        private string palabra;
        private Sopa sp;

        public Palabra(int linea, int col, int orientacion, string palabra, Sopa sp)
        {
            this.linea = linea;
            this.col = col;
            this.orientacion = orientacion;
            this.palabra = palabra;
            this.sp = sp;
        }

        /// <summary>
        /// Puts letter i at the start cell moved i steps along the direction, overwriting whatever
        /// is there, so crossing words must share letters. Example: "SOL" at row 4, col 6 with
        /// INV_DIAGONAL_IZQ fills (4,6), (3,5) and (2,4). There is no bounds check, so the caller
        /// must pick a start that keeps every cell on the board or the access throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void meterEnTablero()
        {
            // The letters are written into the array returned here.
            char[,] tablero = sp.getTablero();
            for (int i = 0; i < palabra.Length; i++)
            {
                char c = palabra[i];

                if (orientacion == Orientacion.HORIZONTAL)
                {
                    tablero[linea, col + i] = c;
                }
                else if (orientacion == Orientacion.VERTICAL)
                {
                    tablero[linea + i, col] = c;
                }
                else if (orientacion == Orientacion.DIAGONAL_DRC)
                {
                    tablero[linea + i, col + i] = c;
                }
                else if (orientacion == Orientacion.DIAGONAL_IZQ)
                {
                    tablero[linea + i, col - i] = c;
                }
                else if (orientacion == Orientacion.INV_HORIZONTAL)
                {
                    tablero[linea, col - i] = c;
                }
                else if (orientacion == Orientacion.INV_VERTICAL)
                {
                    tablero[linea - i, col] = c;
                }
                else if (orientacion == Orientacion.INV_DIAGONAL_DRC)
                {
                    tablero[linea - i, col + i] = c;
                }
                else if (orientacion == Orientacion.INV_DIAGONAL_IZQ)
                {
                    tablero[linea - i, col - i] = c;
                }
            }
        }

        /// <summary>
        /// Number of characters, which is also the number of board cells the word covers.
        /// </summary>
        public int longitud()
        {
            return palabra.Length;
        }

        public int getLinea()
        {
            return this.linea;
        }

        public int getCol()
        {
            return this.col;
        }

        public int getOrientacion()
        {
            return this.orientacion;
        }

        public string getPalabra()
        {
            return this.palabra;
        }

    }
}
