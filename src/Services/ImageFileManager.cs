/*
 * Handles the file work behind an artwork: checking and requesting storage and photo permissions,
 * capturing or picking a photo, and copying the picked image into app-local storage, shrunk so its
 * longer side is at most 2000 pixels. It also reads image dimensions with SkiaSharp and writes or
 * deletes the exported grid PNG. Originals live in local application data and are named by the
 * artwork Id. Exports go to an "Artist Grid Exports" folder under Pictures and are named by
 * GridPhoto.GenerateOutputFileName. Failures come back as null, false or a zero size, often with a
 * toast from the IToastService resolved through DependencyService.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using EvriDor.ArtistGrid.Models;
using SkiaSharp;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace EvriDor.ArtistGrid.Services
{
    public class ImageFileManager : IImageFileManager
    {
        const string EXPORTS_FOLDER_NAME = "Artist Grid Exports";
        /// <summary>
        /// The limit is decimal, 15,000,000 bytes. A 15,000,001-byte pick is rejected by
        /// SelectPhoto.
        /// </summary>
        const uint MAX_ALLOWED_FILE_SIZE_IN_BYTES = 15* 1000*1000;
        /// <summary>
        /// The cap applies to whichever side is longer. CopyFile uses it, and callers can read it
        /// through GetMaxAllowedImageHeightWidth.
        /// </summary>
        const uint MAX_ALLOWED_IMAGE_HEIGHT_WIDTH = 2000;

        /// <summary>
        /// Both statuses are checked first, and a request is made only for a permission not already
        /// granted. The result is true only when both end up granted.
        /// </summary>
        public async Task<bool> RequestCameraAndGalleryPermissions()
        {
            var storagePermissionRequestResult = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            var photosPermissionRequestResult = await Permissions.CheckStatusAsync<Permissions.Photos>();

            if (storagePermissionRequestResult != PermissionStatus.Granted)
            {
                storagePermissionRequestResult = await Permissions.RequestAsync<Permissions.StorageWrite>();
            }

            if (photosPermissionRequestResult != PermissionStatus.Granted)
            {
                photosPermissionRequestResult = await Permissions.RequestAsync<Permissions.Photos>();
            }

            return storagePermissionRequestResult == PermissionStatus.Granted && photosPermissionRequestResult == PermissionStatus.Granted;
        }

        public async Task<FileResult> TakePhoto()
        {
            // Returns null without asking for permissions when the device cannot capture photos.
            if (!MediaPicker.IsCaptureSupported)
                return null;

            if (!await RequestCameraAndGalleryPermissions())
            {
                DependencyService.Get<IToastService>().ShowToastMessage(ToastMessageType.ERROR, "Please grant required permissions to proceed !");
                return null;
            }

            var result = await MediaPicker.CapturePhotoAsync(new MediaPickerOptions { Title = "Capture Image"});
            return result;
        }

        public async Task<FileResult> SelectPhoto()
        {
            if (!await RequestCameraAndGalleryPermissions())
            {
                DependencyService.Get<IToastService>().ShowToastMessage(ToastMessageType.ERROR, "Please grant required permissions to proceed !");
                return null;
            }

            // Declared outside the try so that the catch falls through to return whatever was
            // assigned. If PickPhotoAsync itself threw, this is still null.
            FileResult pickResult = null;
            try
            {               
                pickResult = await MediaPicker.PickPhotoAsync();
                if (pickResult == null)
                {
                    return null;
                }

                var fileInfo = new FileInfo(pickResult.FullPath);
                // Files larger than the limit are refused before any decoding or copying takes
                // place.
                if(fileInfo.Length > MAX_ALLOWED_FILE_SIZE_IN_BYTES)
                {
                    DependencyService.Get<IToastService>().ShowToastMessage(ToastMessageType.ERROR, "Image is too big to load. Try importing after compressing it !");
                    return null;
                }
            }
            catch
            {
                DependencyService.Get<IToastService>().ShowToastMessage(ToastMessageType.ERROR, "There was problem importing image !");
            }
            return pickResult;
        }

        /// <summary>
        /// Returns Size.Zero when the file is missing or SkiaSharp cannot decode it. Callers treat
        /// a zero height or width as unknown.
        /// </summary>
        public Size GetImageDimensions(string imageFilePath)
        {
            var size = Size.Zero;
            if (File.Exists(imageFilePath))
            {
                using (var stream = new FileStream(imageFilePath, FileMode.Open, FileAccess.Read))
                {
                    using var skiaBitmap = SKBitmap.Decode(stream);
                    if(skiaBitmap != null)
                    {
                        size = new Size();
                        size.Height = skiaBitmap.Height;
                        size.Width = skiaBitmap.Width;
                    }
                    stream.Close();
                }
            }
            return size;
        }

        /// <summary>
        /// Exports are built under the user's Pictures folder, so they sit outside app-private
        /// storage.
        /// </summary>
        public string GetOutputImageFolderPath()
        {
            return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures), EXPORTS_FOLDER_NAME);
        }

        /// <summary>
        /// This is the same local application data folder that holds the SQLite database file.
        /// </summary>
        public string GetOriginalImageCopyFolderPath()
        {
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
        }

        /// <summary>
        /// The copy is named by the Id plus the source extension. For example, Id "5" and a source
        /// of photo.jpg give 5.jpg in local application data.
        /// </summary>
        public string GenerateOriginalImageFileCopyFullPath(string imgSrcPath, string fileId)
        {
            var newFileName = fileId + Path.GetExtension(imgSrcPath);
            var fileDestinationPath = Path.Combine(GetOriginalImageCopyFolderPath(), newFileName);
            return fileDestinationPath;
        }
        public  uint GetMaxAllowedImageHeightWidth()
        {
            return MAX_ALLOWED_IMAGE_HEIGHT_WIDTH;
        }

        /// <summary>
        /// Reads the whole source into memory, resizes it through the platform IImageResizer when
        /// the longer side exceeds the cap, and writes the bytes to the destination, replacing any
        /// existing file. Returns false when the source is missing or any step throws.
        /// </summary>
        public async Task<bool> CopyFile(string imgSrcPath , string imgDestinationPath)
        {
            var success = false;
            try
            {
                if (File.Exists(imgSrcPath))
                {
                    var exportFolderPath = Path.GetDirectoryName(imgDestinationPath);
                    if (!Directory.Exists(exportFolderPath))
                    {
                        // The destination folder is created when absent. Otherwise an existing
                        // destination file is removed first.
                        Directory.CreateDirectory(exportFolderPath);
                    }
                    else
                    {
                        if (File.Exists(imgDestinationPath))
                        {
                            File.Delete(imgDestinationPath);
                        }
                    }

                    using (var inputFile = new FileStream(imgSrcPath, FileMode.Open, FileAccess.Read))
                    {
                        var inputImageData = new byte[inputFile.Length];
                        byte[] resizedImageData = null;
                        await inputFile.ReadAsync(inputImageData, 0, (int)inputFile.Length);

                        //resize if needed
                        var imageSize = GetImageDimensions(imgSrcPath);
                        // The ratio is height divided by width, so it is above 1 for portrait
                        // images.
                        var roatio = imageSize.Height / imageSize.Width;
                        bool resizedNeeded = false;
                        float resizeWidth = 0, resizeHeight = 0;
                        // The longer side is capped. Example: 4000 tall and 3000 wide gives 2000
                        // by 1500.
                        if (imageSize.Height > MAX_ALLOWED_IMAGE_HEIGHT_WIDTH && imageSize.Height >= imageSize.Width)
                        {
                            resizedNeeded = true;
                            resizeHeight = MAX_ALLOWED_IMAGE_HEIGHT_WIDTH;
                            resizeWidth = resizeHeight / (float)roatio;
                        }
                        else if (imageSize.Width > MAX_ALLOWED_IMAGE_HEIGHT_WIDTH)
                        {
                            resizedNeeded = true;
                            // Width is the longer side and over the cap, e.g. 3000 wide by 1500
                            // tall gives 2000 by 1000.
                            resizeHeight = MAX_ALLOWED_IMAGE_HEIGHT_WIDTH * (float)roatio;
                            resizeWidth = MAX_ALLOWED_IMAGE_HEIGHT_WIDTH;
                        }

                        if (resizedNeeded)
                        {
                            DependencyService.Get<IToastService>().ShowToastMessage(ToastMessageType.INFO, "Compressing image ..");
                            // The resizer receives the original encoded bytes and the target width
                            // and height. Its output replaces the bytes written to disk.
                            resizedImageData = await DependencyService.Get<IImageResizer>().ResizeImage(inputImageData, resizeWidth, resizeHeight);
                        }
                        else
                        {
                            resizedImageData = inputImageData;
                        }
                        //write to file
                        using (var outputFile = new FileStream(imgDestinationPath, FileMode.Create, FileAccess.Write))
                        {
                            outputFile.Write(resizedImageData, 0, resizedImageData.Length);
                            outputFile.Close();
                            success = true;
                        }
                    } 
                }
            }
            catch (System.Exception)
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Removes both the local copy of the original and the exported PNG, each only if it
        /// exists. DeleteItemAsync in the data store calls this after the row is gone.
        /// </summary>
        public void DeleteImageFiles(GridPhoto gridPhotoInfo)
        {
            var originalFilePath = gridPhotoInfo.ImageFilePath;

            if (File.Exists(originalFilePath))
            {
                File.Delete(originalFilePath);
            }

            var outputImageFilePath = GetOutputImageFileFullPath(gridPhotoInfo.Id);
            if (File.Exists(outputImageFilePath))
            {              
                File.Delete(outputImageFilePath);
            }
        }

        /// <summary>
        /// For example, Id "3" gives ".../Pictures/Artist Grid Exports/AG_Art_3.png", the path that
        /// print and share read back.
        /// </summary>
        public string GetOutputImageFileFullPath(string imageId)
        {
            return Path.Combine(GetOutputImageFolderPath(), GridPhoto.GenerateOutputFileName(imageId));
        }

        public bool SaveImageToPublicSpace(GridPhoto gridPhotoInfo, SKImage image)
        {
            bool success = false;
            try
            {             
                var exportFolderPath = GetOutputImageFolderPath();
                var exportFilePath = GetOutputImageFileFullPath(gridPhotoInfo.Id);
                if (!Directory.Exists(exportFolderPath))
                {
                    Directory.CreateDirectory(exportFolderPath);
                }
                else
                {
                    // This delete matters because File.OpenWrite does not truncate. A shorter PNG
                    // written over a longer old file would otherwise leave stale bytes at the end.
                    if (File.Exists(exportFilePath))
                    {
                        File.Delete(exportFilePath);
                    }
                }

                // The rendered SKImage is encoded as PNG in memory and then streamed to the export
                // path.
                using (SKData d = image.Encode(SKEncodedImageFormat.Png, 80))
                {
                    using (FileStream fStream = File.OpenWrite(exportFilePath))
                    {
                        d.SaveTo(fStream);
                        success = true;
                        fStream.Close();
                    }
                }
            }
            catch (Exception)
            {

            }
            // Any exception is swallowed, so the caller only sees false, with no toast or detail.
            return success;
        }
    }
}
