/*
 * Screen dimensions as integer width and height.
 */
namespace ChartDll.Mobile.Model {
            public class ScreenInformation {
                public int Width { get; set; }
                public int Height { get; set; }
            }
}
