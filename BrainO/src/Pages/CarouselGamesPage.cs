/*
 * Builds a swipeable carousel page holding four game pages, one per swipe position.
 */
using Xamarin.Forms;

namespace BrainO.Pages
{
	public class CarouselGamesPage : CarouselPage
	{
		public CarouselGamesPage ()
		{
			// The order pages are added here sets their swipe order.
			Children.Add (new MathGamePage ());
			Children.Add (new ImagesGamePage ());
			Children.Add (new ColorsGamePage ());
			Children.Add (new MemoryGamePage ());
		}
	}
}
