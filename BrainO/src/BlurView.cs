/*
 * Empty View subclass that adds no members of its own.
 */
using Xamarin.Forms;

namespace BrainO
{
	public class BlurView: View
	{
		public BlurView()
		{

		}
	}
}
