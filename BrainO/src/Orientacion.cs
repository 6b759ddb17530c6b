/*
 * Defines eight direction codes from 0 to 7 for placing a word. ORIENTACION holds their display
 * names, indexed by the same codes.
 */
namespace BrainO
{
    public class Orientacion
    {
        public static readonly int HORIZONTAL = 0;
        public static readonly int VERTICAL = 1;
        /// <summary>
        /// In Palabra, DIAGONAL_IZQ runs down-left and DIAGONAL_DRC runs down-right. The INV_ codes
        /// flip the row direction, or the column direction for INV_HORIZONTAL.
        /// </summary>
        public static readonly int DIAGONAL_IZQ = 2;
        public static readonly int DIAGONAL_DRC = 3;
        public static readonly int INV_HORIZONTAL = 4;
        public static readonly int INV_VERTICAL = 5;
        public static readonly int INV_DIAGONAL_IZQ = 6;
        public static readonly int INV_DIAGONAL_DRC = 7;

        public static readonly string[] ORIENTACION = {"Horizontal", "Vertical", "Diagonal Izquierda", "Diagonal Derecha"
                                       , "Horizontal invertido", "Vertical invertido", "Diagonal Izquierda invertido", "Diagonal Derecha invertido" };



    }
}
