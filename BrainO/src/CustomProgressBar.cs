/*
 * Adds a bindable float, ProgressNumber, to the stock ProgressBar. It defaults to 0, and nothing
 * shown ties it to the base Progress value.
 */
using Xamarin.Forms;

namespace BrainO
{
    public class CustomProgressBar : ProgressBar
    {
        #region ProgressNumber

        /// <summary>
        /// The generic Create overload reads the property name from the lambda, so the getter and
        /// setter below must use this same field.
        /// </summary>
        public static readonly BindableProperty ProgressNumberProperty =
            BindableProperty.Create<CustomProgressBar, float>(p => p.ProgressNumber, default(float));

        public float ProgressNumber
        {
            get { return (float)GetValue(ProgressNumberProperty); }
            set { SetValue(ProgressNumberProperty, value); }
        }

        #endregion
    }
}
