/*
 * Declares an empty Xamarin.Forms list cell adding nothing to ViewCell.
 */
using Xamarin.Forms;

namespace BrainO
{
    public class CellView : ViewCell
    {
        public CellView()
        {
        }
    }
}
