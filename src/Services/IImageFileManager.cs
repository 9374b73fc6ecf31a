/*
 * Declares the platform image-file operations: taking or picking photos through
 * Xamarin.Essentials, requesting permissions, building paths, copying and deleting files, and
 * exporting a SkiaSharp image.
 */
using EvriDor.ArtistGrid.Models;
using SkiaSharp;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace EvriDor.ArtistGrid.Services
{
    public interface IImageFileManager
    {
        Task<FileResult> TakePhoto();
        Task<FileResult> SelectPhoto();
        Task<bool> RequestCameraAndGalleryPermissions();
        /// <summary>
        /// The size comes back as a Xamarin.Forms Size.
        /// </summary>
        Size GetImageDimensions(string imageFilePath);
        string GetOutputImageFileFullPath(string imageId);
        string GetOutputImageFolderPath();
        string GetOriginalImageCopyFolderPath();
        string GenerateOriginalImageFileCopyFullPath(string imgSrcPath, string fileId);
        Task<bool> CopyFile(string imgSrcPath, string imgDestinationPath);
        /// <summary>
        /// A single uint covers both height and width.
        /// </summary>
        uint GetMaxAllowedImageHeightWidth();
        void DeleteImageFiles(GridPhoto gridPhoto);
        bool SaveImageToPublicSpace(GridPhoto gridPhotoInfo, SKImage image);
    }
}
