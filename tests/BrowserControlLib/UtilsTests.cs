/*
 * Tests for the image helpers and the search-text check. CreateResizedBitmap must keep the aspect
 * ratio within the given maximum size, and with expand-to-fit it centres the picture on a
 * background of the full size. ResizeImage writes a sized copy once, returns that path on later
 * calls and returns null for a missing source.
 */
using System.Drawing;
using System.IO;
using BrowserControlLib;
using BrowserControlLib.Utils;
using Xunit;

namespace Tests.BrowserControls
{
    public class UtilsTests
    {
        [Theory]
        [InlineData(800, 600, 300, 300, 300, 225)]
        [InlineData(600, 800, 300, 300, 225, 300)]
        [InlineData(600, 800, 300, 0, 300, 400)]
        [InlineData(800, 600, 0, 300, 400, 300)]
        [InlineData(800, 600, 300, 100, 133, 100)]
        public void CreateResizedBitmap_KeepsAspectRatio(int w, int h, int maxW, int maxH, int expW, int expH)
        {
            Bitmap bmp = ImageUtils.CreateResizedBitmap(new Bitmap(w, h), maxW, maxH);
            Assert.Equal(new Size(expW, expH), bmp.Size);
        }

        [Fact]
        public void CreateResizedBitmap_ExpandToFitCentersOnBackground()
        {
            Bitmap src = new Bitmap(800, 600);
            using (Graphics g = Graphics.FromImage(src)) g.Clear(Color.Red);
            // The 300x225 picture is centred on a 300x300 white canvas, so rows 0 to about 37 are
            // background: (150, 10) is white and the centre (150, 150) is red.
            Bitmap bmp = ImageUtils.CreateResizedBitmap(src, 300, 300, true, Color.White);
            Assert.Equal(new Size(300, 300), bmp.Size);
            Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(150, 10).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(150, 150).ToArgb());
        }

        [Fact]
        public void ResizeImage_WritesSizedFileOnceAndNullForMissingSource()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string src = Path.Combine(dir, "photo.png");
            new Bitmap(800, 600).Save(src);

            string resized = ImageUtils.ResizeImage(src, 300, 300, dir, false);
            // The output is named after the source file name plus "-300x225.png" and written into
            // the given folder.
            Assert.Equal(Path.Combine(dir, "photo.png-300x225.png"), resized);
            using (Image img = Image.FromFile(resized)) Assert.Equal(new Size(300, 225), img.Size);
            // A second call with the same arguments must give the same path, since the sized file
            // already exists.
            Assert.Equal(resized, ImageUtils.ResizeImage(src, 300, 300, dir, false));
            Assert.Null(ImageUtils.ResizeImage(Path.Combine(dir, "none.png"), 300, 300, dir, false));
            Directory.Delete(dir, true);
        }

        [Theory]
        [InlineData("pump 100", false)]
        [InlineData("a|b", true)]
        public void ValidationRules_RejectFilterSeparators(string text, bool illegal)
        {
            Assert.Equal(illegal, CValidationRules.ContainsIllegalCharactersForSearchParams(text));
        }
    }
}
