/*
 * Label subclass with no added members; used for the tappable music credit.
 */
using Xamarin.Forms;

namespace BrainO
{
    public class UnderlineLabelRender : Label
    {
        public UnderlineLabelRender()
        {
        }
    }
}
