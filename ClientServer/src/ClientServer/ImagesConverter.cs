/*
 * Converts between image files, byte arrays and GDI+ Image objects.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO; 

namespace ClientServer 
{ 
    public static class ImagesConverter 
    { 
        /// <summary>
        /// Re-encodes the file as GIF whatever its original format.
        /// </summary>
        public static byte[] imageToByteArray(string path) 
        { 
            // Disposing the image releases the lock that Image.FromFile keeps on the file.
            using (Image image =Image.FromFile(path))
            {
                MemoryStream ms = new MemoryStream(); 
                image.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
                return ms.ToArray(); 
            }
        } 
        public static Image byteArrayToImage(byte[] byteArrayIn) 
        { 
            // The stream is left open because GDI+ needs it for the whole life of an Image created
            // by Image.FromStream.
            MemoryStream ms = new MemoryStream(byteArrayIn); 
            Image returnImage = Image.FromStream(ms); 
            return returnImage;
        } 
    }
}
