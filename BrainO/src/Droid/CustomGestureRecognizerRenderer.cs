/*
 * Turns a finger drag over the page's "GridMain" grid into a word. Move events find the grid child
 * under the finger. The first time a CustomLabel is touched, its id and current background colour
 * are recorded, its letter is appended, and its view-model cell is recoloured. On Up, the letters
 * are joined and passed with the id-to-colour map to the page's OnWordDetected, and then both
 * collections are emptied for the next drag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrainO.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace BrainO.Droid
{

    public class CustomGestureRecognizerRenderer : PageRenderer
    {
        /// <summary>
        /// Maps each selected label's Id string to the background colour it had before selection,
        /// so a label is only added once per drag.
        /// </summary>
        Dictionary<string, Xamarin.Forms.Color> ids = new Dictionary<string, Xamarin.Forms.Color>();
        /// <summary>
        /// Letters in the order they were touched; joined on Up to form the word.
        /// </summary>
        List<string> letras = new List<string>();
        public string word;

        public override bool DispatchTouchEvent(Android.Views.MotionEvent e)
        {
            var grid = Element.FindByName<Grid>("GridMain");
            LetterGameViewModel modelView = Element.BindingContext as LetterGameViewModel;
            if (grid != null)
            {
                // Raw pixels are divided by density and offset by the grid position so they
                // compare with child bounds, e.g. GetX 300 at density 2 with grid.X 20 gives 130.
                var x = (int)(e.GetX() / Resources.DisplayMetrics.Density - grid.X);
                var y = (int)(e.GetY() / Resources.DisplayMetrics.Density - grid.Y);

                switch (e.Action)
                {
                    case Android.Views.MotionEventActions.Up:

                        // The same ids dictionary is handed to the callback and then cleared once
                        // the callback returns.
                        word = String.Join("", letras.ToArray());
                        ((Element as LetterPage).OnWordDetected)?.Invoke(word, ids);
                        if (ids.Count > 0)
                        {
                            ids.Clear();
                        }
                        if (letras.Count > 0)
                        {
                            letras.Clear();
                        }

                        break;

                    case Android.Views.MotionEventActions.Move:

                        // Only the first child whose bounds contain the point is looked at; each
                        // break exits the loop.
                        foreach (var child in grid.Children)
                        {
                            if (child.Bounds.Contains(x, y))
                            {
                                if (!(child is CustomLabel))
                                    break;

                                var id = ((CustomLabel)child).Id.ToString();
                                if (ids.ContainsKey(id))
                                    break;

                                var letter = ((CustomLabel)child).Text.ToString();
                                // LetterItems is indexed by column minus one and then row minus
                                // one, so a label at column 1, row 2 maps to LetterItems[0][1].
                                var color = modelView.LetterItems[Grid.GetColumn(child) - 1][Grid.GetRow(child) - 1].BackgroundLetter;
                                modelView.LetterItems[Grid.GetColumn(child) - 1][Grid.GetRow(child) - 1].BackgroundLetter = Xamarin.Forms.Color.FromHex("#FF4500");
                                ids.Add(id, color);
                                letras.Add(letter);
                                break;
                            }
                        }
                        break;
                }
            }

            // Every touch event is reported as handled, and the base dispatch is never called.
            return true;
        }
    }
}
