/*
 * Checks that the ImageMgr singleton returns a usable bitmap for each button image listed in the
 * theory data, and returns null for ButtonImages.None.
 */
using System.Drawing;
using Resources;
using Xunit;

namespace MP4000Tester.Tests
{
    public class ButtonImageTests
    {
        [Theory]
        [InlineData(ButtonImages.Metal)]
        [InlineData(ButtonImages.BackArrow)]
        [InlineData(ButtonImages.IconA)]
        [InlineData(ButtonImages.IconNo)]
        [InlineData(ButtonImages.Wide)]
        [InlineData(ButtonImages.Exit)]
        [InlineData(ButtonImages.Settings)]
        [InlineData(ButtonImages.Start)]
        [InlineData(ButtonImages.SystemSettings)]
        public void EveryImageTheFormsUseIsABitmap(ButtonImages image)
        {
            Bitmap bitmap = ImageMgr.GetInstance().GetButtonImage(image);

            Assert.NotNull(bitmap);
            // A positive width rules out an empty bitmap object as well as a missing one.
            Assert.True(bitmap.Width > 0);
        }

        [Fact]
        public void NoneHasNoImage()
        {
            Assert.Null(ImageMgr.GetInstance().GetButtonImage(ButtonImages.None));
        }
    }
}
