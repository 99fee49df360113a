using System.Drawing;
using System.IO;
using System;
using System.Drawing.Drawing2D;

namespace BrowserControlLib.Utils
{
    /// <summary>
    /// Image Operations Class
    /// Methods for different image operations like resize and rotate. This class should contain 
    /// only those image operations which will commonly be used throughout the project.
    /// </summary>
    public class ImageUtils
    {
        /// <summary>
        /// Returns the path of the resized file, or null when the source does not exist.
        /// </summary>
        public static string ResizeImage(string sourceImg, int maxWidth, int maxHeight, 
            string targetFolder, bool expandToFit)
        {
            return ResizeImageWithOverlay(sourceImg, maxWidth, maxHeight, targetFolder, expandToFit, null);
        }

        public static string ResizeImageWithOverlay(string sourceImg, int maxWidth, int maxHeight, 
            string targetFolder, bool expandToFit, string overlayImgPath)
        {
            if (!File.Exists(sourceImg))
            {
                return null;
            }
            Image img = Image.FromFile(sourceImg);
            Bitmap resizedBMP = CreateResizedBitmap(img, maxWidth, maxHeight, expandToFit, Color.White);

            // For example, a "photo.jpg" resized to 300x200 is named "photo.jpg-300x200.jpg"
            // inside targetFolder.
            string resizedImgName = string.Format("{0}-{1}x{2}{3}",
                Path.GetFileName(sourceImg), resizedBMP.Width, resizedBMP.Height, Path.GetExtension(sourceImg));

            resizedImgName = Path.Combine(targetFolder, resizedImgName);

            // The overlay is not part of the name, so an existing file of that name and size is
            // returned as is, with or without an overlay.
            if (File.Exists(resizedImgName))
            {
                resizedBMP.Dispose();
                img.Dispose();
                return resizedImgName;
            }

            try
            {
                if (overlayImgPath != null && overlayImgPath.Length > 0)
                {
                    resizedBMP = DrawOverlayIconToBitmap(resizedBMP, overlayImgPath);
                }
                // The resized file is saved in the source's own format.
                resizedBMP.Save(resizedImgName, img.RawFormat);
            }
            finally
            {
                resizedBMP.Dispose();
                img.Dispose();
            }
            return resizedImgName;
        }

        /// <summary>
        /// given an image and maximum width and height, the 
        /// function creates a bitmap which is the resized version of the image
        /// </summary>
        /// <param name="img"></param>
        /// <param name="maxWidth"></param>
        /// <param name="maxHeight"></param>
        /// <returns></returns>
        public static Bitmap CreateResizedBitmap(Image img, int maxWidth, int maxHeight,
            bool expandToFit, Color bgColor)
        {
            //get the dimensions of the sizes given
            double fHeight = img.Height;
            // Sources at least as wide as the box in proportion, or a zero maxHeight, take maxWidth
            // and derive the height. Otherwise maxHeight is taken and the width is derived, so
            // the result fits both limits; a zero limit is no limit.
            double fWidth = img.Width;
            //figure out if the image has portrait or lanscape dims and save proportionally
            bool isWidthBiggerThanHeight = (maxHeight == 0 ||
                (maxWidth > 0 && fWidth * maxHeight >= fHeight * maxWidth));
            int resizedWidth = maxWidth;
            int resizedHeight = maxHeight;

            //figure out the other component size of the image keeping the aspect ratio
            if (isWidthBiggerThanHeight)
            {
                // For example, 800x600 into 300x300 gives 300x225, and 600x800 gives 225x300.
                resizedHeight = Convert.ToInt32(Math.Round((fHeight / fWidth) * maxWidth, 0));
            }
            else
            {
                resizedWidth = Convert.ToInt32(Math.Round((fWidth / fHeight) * maxHeight));
            }

            //create the required bitmap
            int widthOffset = 0;
            int heightOffset = 0;
            Bitmap resizedBMP;
            if (expandToFit)
            {
                resizedBMP = new Bitmap(maxWidth, maxHeight);
                // The canvas is the full box and the image is centered. Integer division puts any
                // odd pixel on the right or bottom, for example (300-225)/2 = 37.
                widthOffset = Convert.ToInt32((maxWidth - resizedWidth) / 2);
                heightOffset = Convert.ToInt32((maxHeight - resizedHeight) / 2);
            }
            else
            {
                resizedBMP = new Bitmap(resizedWidth, resizedHeight);
            }
            Graphics g = Graphics.FromImage(resizedBMP);
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.CompositingQuality = CompositingQuality.HighQuality;
            g.InterpolationMode = InterpolationMode.High;

            // bgColor shows only around a centered image or through transparent pixels.
            g.Clear(bgColor);
            //paint the bitmap with the new image - proportionately resized
            Rectangle rectDestination = new Rectangle(widthOffset, heightOffset, resizedWidth, resizedHeight);

            g.DrawImage(img, rectDestination, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel);
            g.Dispose();
            return resizedBMP;
        }

        public static Bitmap CreateResizedBitmap(Image img, int maxWidth, int maxHeight) { 
            return CreateResizedBitmap(img, maxWidth, maxHeight, false, Color.White); 
        }
        public static Bitmap CreateResizedBitmap(Image img, int maxWidth, int maxHeight, Color bgColor) { 
            return CreateResizedBitmap(img, maxWidth, maxHeight, false , bgColor); }

        
        /// <summary>
        /// Draws the overlay at its own size into the given bitmap's bottom-right corner and
        /// returns the same instance. An overlay larger than the bitmap gets negative offsets and
        /// is clipped.
        /// </summary>
        private static Bitmap DrawOverlayIconToBitmap(Bitmap bitmap, string overLayIconPath)
        {      
            Graphics gfx = Graphics.FromImage(bitmap);

            Image bmp = Image.FromFile(overLayIconPath);
            gfx.DrawImage(bmp, new Point(bitmap.Size.Width - bmp.Width, bitmap.Size.Height - bmp.Height));
            bmp.Dispose();
            gfx.Dispose();

            return bitmap;
        }
    }
}
