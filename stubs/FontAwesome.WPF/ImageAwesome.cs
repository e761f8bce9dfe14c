// Stand-in for the FontAwesome.WPF package: an Image with the Icon and Spin properties the
// program's XAML sets; it shows a blank placeholder instead of the icon font.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.fontawesome.io/icons/", "FontAwesome.WPF")]

namespace FontAwesome.WPF
{
    /// <summary>
    /// The icons the program names.
    /// </summary>
    public enum FontAwesomeIcon
    {
        None,
        PowerOff,
        Spinner,
        Clipboard
    }

    public class ImageAwesome : Image
    {
        /// <summary>
        /// A transparent square stretched to the control's size, so the control takes mouse clicks.
        /// </summary>
        public ImageAwesome()
        {
            Source = new DrawingImage(new GeometryDrawing(Brushes.Transparent, null, new RectangleGeometry(new Rect(0, 0, 1, 1))));
        }

        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(FontAwesomeIcon), typeof(ImageAwesome), new PropertyMetadata(FontAwesomeIcon.None));

        public static readonly DependencyProperty SpinProperty =
            DependencyProperty.Register("Spin", typeof(bool), typeof(ImageAwesome), new PropertyMetadata(false));

        public FontAwesomeIcon Icon
        {
            get { return (FontAwesomeIcon)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public bool Spin
        {
            get { return (bool)GetValue(SpinProperty); }
            set { SetValue(SpinProperty, value); }
        }
    }
}
