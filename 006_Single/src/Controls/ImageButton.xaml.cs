/*
 * Button subclass that carries an image and a caption as dependency properties, so its control
 * template can bind to both while styles and data binding set them; both start as null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Single.Controls
{
    public class ImageButton : Button
    {
        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register(
            "ImageSource", typeof(ImageSource), typeof(ImageButton),
            new PropertyMetadata(null));

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(ImageButton),
            new PropertyMetadata(null));

        static ImageButton()
        {
            // Without this override the control would reuse the plain Button style instead of a
            // template keyed to ImageButton.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageButton), new FrameworkPropertyMetadata(typeof(ImageButton)));
        }

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

    }
}
