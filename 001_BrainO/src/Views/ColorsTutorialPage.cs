using System;
using Xamarin.Forms;

namespace BrainO.Views
{
    public class ColorsTutorialPage : ContentPage
    {
        public Action ShowTutorialFinished { get; set; }
    }
}
