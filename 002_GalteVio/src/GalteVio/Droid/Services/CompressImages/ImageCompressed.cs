/*
 * Android image helpers that decode bitmaps from bytes or files, scale, rotate or mirror them, and
 * re-encode them as JPEG. Temporary results go to a TmpPictures folder under the app's external
 * Pictures directory. ReSizeImage writes through SaveFile, which creates that folder on first use,
 * and DeleteAllImageTemp removes the files left there.
 */
using System;
using System.Linq;
using System.IO;
using Xamarin.Forms;
using GalteVio.Service.Interface;
using Android.Graphics;
using Java.IO;
using Android.App;
using Android.OS;
using GalteVio.Droid.Services.CompressImages;
using File = Java.IO.File;
using Environment = Android.OS.Environment;

namespace GalteVio.Droid.Services.CompressImages
{
    public class ImageCompressed : ICompressImages
    {
        /// <summary>
        /// Folder name shared by SaveFile and DeleteAllImageTemp, so both point at the same
        /// directory.
        /// </summary>
        public static readonly string collectionName = "TmpPictures";
        /// <summary>
        /// path holds encoded image bytes, not a file path; imageCompression is the JPEG quality
        /// from 0 to 100.
        /// </summary>
        public byte[] CompressImage(byte[] path, int imageCompression = 70)
        {
            byte[] reSizeImage;
            var originalImage = BitmapFactory.DecodeByteArray(path, 0, path.Length);
            // At 100 percent the size is unchanged, e.g. 1200 by 800 stays 1200 by 800, so only
            // the JPEG quality shrinks the output.
            int percent = 100;
            var width = originalImage.Width * percent / 100;
            var height = originalImage.Height * percent / 100;
            var resizedBitmap = Bitmap.CreateScaledBitmap(originalImage, width, height, true);
            using (var ms = new MemoryStream())
            {
                resizedBitmap.Compress(Bitmap.CompressFormat.Jpeg, imageCompression, ms);
                reSizeImage = ms.ToArray();
                ms.Close();
            }

            originalImage.Recycle();
            originalImage.Dispose();
            GC.Collect();
            return reSizeImage;
        }

        /// <summary>
        /// Scales to exactly width by height, ignoring aspect ratio, encodes at full quality, saves
        /// under a new GUID name and returns that file's path.
        /// </summary>
        public string ReSizeImage(string path, int width, int height)
        {
            byte[] reSizeImage;
            var originalImage = BitmapFactory.DecodeFile(path);
            var resizedBitmap = Bitmap.CreateScaledBitmap(originalImage, width, height, true);

            using (var ms = new MemoryStream())
            {
                resizedBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, ms);
                reSizeImage = ms.ToArray();
                ms.Close();
            }

            originalImage.Recycle();
            originalImage.Dispose();
            GC.Collect();

            return SaveFile(reSizeImage, Guid.NewGuid().ToString());
        }
        public string SaveFile(byte[] imageByte, string fileName)
        {
            File file = new File(Android.App.Application.Context.GetExternalFilesDir(Environment.DirectoryPictures), collectionName);
            if (!file.Exists())
            {
                file.Mkdirs();
            }

            // WriteAllBytes overwrites an existing file of the same name.
            var pathImage = new File(file, $"{fileName}.jpg");
            System.IO.File.WriteAllBytes(pathImage.Path, imageByte);

            return pathImage.Path;
        }
        /// <summary>
        /// Returns width then height in pixels, decoding the whole bitmap to get them.
        /// </summary>
        public double[] GetImageSize(string fileName)
        {
            var dataImage = new double[2];
            Bitmap image = BitmapFactory.DecodeFile(fileName);
            dataImage[0] = image.Width;
            dataImage[1] = image.Height;
            return dataImage;
        }
        public void DeleteAllImageTemp()
        {
            string albumCompressPath = new File(Android.App.Application.Context.GetExternalFilesDir(Environment.DirectoryPictures), collectionName)?.ToString();
            if (System.IO.Directory.Exists(albumCompressPath))
            {
                string[] Files = System.IO.Directory.GetFiles(albumCompressPath);
                string[] Dirs = System.IO.Directory.GetDirectories(albumCompressPath);

                // Delete all files in the Folder
                if (Files != null)
                {
                    foreach (var file in Files)
                    {
                        // A file that cannot be deleted is skipped silently; subfolders are left
                        // in place.
                        try { System.IO.File.Delete(file); } catch { }
                    }
                }

                if (Dirs != null)
                {
                    foreach (var dir in Dirs)
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Scales first, then rotates and mirrors, so a quarter turn swaps the output dimensions:
        /// width 400, height 300 and rotation 90 give 300 by 400. Any failure, such as undecodable
        /// data, returns null.
        /// </summary>
        public byte[] ReSizeImageByte(byte[] imageData, int width, int height, double rotation, bool isFrontCamera = false)
        {
            try
            {
                var matrix = new Matrix();
                // Subtracting 360 leaves the visible angle unchanged: 90 becomes -270, the same
                // quarter turn.
                matrix.PostRotate((float)rotation - 360);
                if (isFrontCamera)
                    matrix.PostScale(-1, 1);

                var originalImage = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);
                var resizedBitmap = Bitmap.CreateScaledBitmap(originalImage, width, height, false);
                originalImage.Dispose();
                var rotatedBitmap = Bitmap.CreateBitmap(resizedBitmap, 0, 0, resizedBitmap.Width, resizedBitmap.Height, matrix, true);
                resizedBitmap.Dispose();

                using (var ms = new MemoryStream())
                {
                    rotatedBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, ms);
                    var reSizeImage = ms.ToArray();
                    ms.Close();
                    rotatedBitmap.Dispose();
                    return reSizeImage;
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
