/*
 * Builds a square word-search grid for one level. Words drawn from Diccionario are placed at
 * random origins and directions wherever they fit, and the remaining cells are filled with random
 * capital letters. Placement and filling share the char grid, where '\0' marks an empty cell,
 * along with the list of placed Palabra objects. generarTablero must run before pintarTablero,
 * getPalabras or getTablero return any content.
 */
using System;
using System.Collections.Generic;

namespace BrainO
{
	public class Sopa
	{
		int level;
		int lineas, columnas;
		int palabrasTotales;
		/// <summary>
		/// Indexed [row, column]. A cell stays '\0' until a word letter or a filler letter is
		/// written into it.
		/// </summary>
		char[,] tablero;
		List<Palabra> palabras;

		public List<Palabra> palabrasValidas => palabras;

		private static readonly bool verbose = true;

		public Sopa()
		{
		}

		/// <summary>
		/// Both the row count and the column count come from level.Size, so the grid is always
		/// square.
		/// </summary>
		public Sopa(LetterGameLevel level)
		{
			lineas = level.Size;
			columnas = level.Size;
			palabrasTotales = level.Words;
			this.level = level.Level;
			tablero = new char[lineas, columnas];
			palabras = new List<Palabra>();
		}

		public void generarTablero(int rep)
		{
			int palabrasGeneradas = 0;
			var rand = new Random();

			// Retries random placements until palabrasTotales words fit. A failed attempt changes
			// nothing and simply draws again.
			while (palabrasGeneradas < (palabrasTotales))
			{
				System.Console.WriteLine("genradas = {0} y toales = {1}",palabrasGeneradas,  palabrasTotales);
				// Each attempt creates a fresh Random seeded from a new GUID's hash, rather than
				// reusing rand.
				var generator = new Random(Guid.NewGuid().GetHashCode());

				// origen
				int linea = generator.Next(lineas);
				int columna = generator.Next(columnas);

				// orientacion
				int orientacion = generator.Next(Orientacion.ORIENTACION.Length);

				// palabra
				string palabra = Diccionario.getRandom(level, rep, palabrasGeneradas == 0);

				// The third argument to getRandom is true only for the first word. The dictionary
				// entry is removed only after the word is known to fit.
				if (palabraValida(linea, columna, orientacion, palabra))
				{
					Diccionario.deleteFromList(level);

					// ubicar palabra en el tablero
					Palabra palabraClase = new Palabra(linea, columna, orientacion, palabra, this);
					palabras.Add(palabraClase);
					// The Palabra receives this Sopa and writes its own letters into the grid, so
					// later fit checks see them.
					palabraClase.meterEnTablero();

					palabrasGeneradas++;
				}
			}

			// Filling runs after all words are placed. letraValida accepts a random letter only
			// for an empty cell or one already holding that same letter, so word letters are never
			// overwritten.
			for (int nLinea = 0; nLinea < lineas; nLinea++)
			{
				for (int nCol = 0; nCol < columnas; nCol++)
				{
					// generamos una letra aleatoria
					int codigoAscii = (new Random(Guid.NewGuid().GetHashCode()).Next(0, 26)) + 97;
					// Codes 97 to 122 are lowercase a to z, which are then uppercased.
					char letra = (char)codigoAscii;
					letra = Char.ToUpper(letra);

					if (letraValida(nLinea, nCol, letra))
					{
						// insertamos la letra en el tablero
						tablero[nLinea, nCol] = letra;
					}
				}
			}
		}

		public void pintarTablero()
		{
			System.Console.WriteLine();
			for (int k = 0; k < columnas; k++)
			{
				System.Console.Write("--");
			}

			System.Console.WriteLine("\nSopa de Letras");
			for (int k = 0; k < columnas; k++)
			{
				System.Console.Write("--");
			}
			System.Console.Write("\n");

			for (int nLinea = 0; nLinea < lineas; nLinea++)
			{
				for (int nCol = 0; nCol < columnas; nCol++)
				{
					System.Console.Write(tablero[nLinea, nCol] + " ");
				}
				System.Console.Write("\n");
			}
			for (int k = 0; k < columnas; k++)
			{
				System.Console.Write("--");
			}

			System.Console.WriteLine("\nPalabras: \n" + getPalabras());
			for (int k = 0; k < columnas; k++)
			{
				System.Console.Write("--");
			}
		}

		/// <summary>
		/// Rejects a word that is already placed, then walks each letter along the direction's row
		/// and column steps. For example, a 4-letter word at (2,5) with INV_HORIZONTAL needs
		/// columns 5, 4, 3 and 2 of row 2. An unknown orientation value rejects the word.
		/// </summary>
		private bool palabraValida(int linea, int col, int orientacion, string palabra)
		{
			if (palabraUsada(palabra))
			{
				return false;
			}

			for (int i = 0; i < palabra.Length; i++)
			{
				char letra = palabra[i];
				if (orientacion == Orientacion.HORIZONTAL)
				{
					if (!letraValida(linea, col + i, letra))
					{
						return false;
					}
				}
				else if (orientacion == Orientacion.VERTICAL)
				{
					if (!letraValida(linea + i, col, letra))
					{
						return false;
					}
				}
				else if (orientacion == Orientacion.DIAGONAL_DRC)
				{
					if (!letraValida(linea + i, col + i, letra))
					{
						return false;
					}
				}
				else if (orientacion == Orientacion.DIAGONAL_IZQ)
				{
					if (!letraValida(linea + i, col - i, letra))
					{
						return false;
					}
				}
				else if (orientacion == Orientacion.INV_HORIZONTAL)
				{
					if (!letraValida(linea, col - i, letra))
					{
						return false;
					}
				}
				else if (orientacion == Orientacion.INV_VERTICAL)
				{
					if (!letraValida(linea - i, col, letra))
					{
						return false;
					}
				}
				else if (orientacion == Orientacion.INV_DIAGONAL_DRC)
				{
					if (!letraValida(linea - i, col + i, letra))
					{
						return false;
					}
				}
				else if (orientacion == Orientacion.INV_DIAGONAL_IZQ)
				{
					if (!letraValida(linea - i, col - i, letra))
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}

			return true;
		}

		private bool letraValida(int linea, int col, char letra)
		{
			if (linea >= lineas || col >= columnas || linea < 0 || col < 0)
			{
				return false;
			}

			// Words may cross, because a cell already holding the same letter passes this check.
			if (tablero[linea, col] != '\0' && tablero[linea, col] != letra)
			{
				return false;
			}

			return true;
		}

		private bool palabraUsada(string palabra)
		{
			foreach (var pal in palabras)
			{
				if (pal.getPalabra().Equals(palabra))
				{
					return true;
				}
			}
			return false;
		}

		public string getPalabras()
		{
			string buscar = "ENCONTRAR LAS PALABRAS:\n";
			foreach (var pal in palabras)
			{
				buscar += pal.getPalabra() + " ";
			}

			return buscar;
		}

		public char[,] getTablero()
		{
			// Returns the grid array itself, so any changes the caller makes affect this Sopa.
			return tablero;
		}
	}
}
