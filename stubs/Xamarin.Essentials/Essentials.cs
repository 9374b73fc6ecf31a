// Stand-in for Xamarin.Essentials, the phone's services: the served package throws off a phone.
// Preferences live in a file in LocalApplicationData; permissions are granted; the gallery and the
// camera ask for a file path on standard input; the browser and the share sheet print what they get;
// the app's name and version are the platform head's, as a phone reads them from its manifest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static string FilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "preferences.txt");

        static Dictionary<string, string> Load() => File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(line => line.Split(new[] { '=' }, 2)).ToDictionary(pair => pair[0], pair => pair[1])
            : new Dictionary<string, string>();

        // Records are read on worker threads, and each one reads and writes the id counter.
        static readonly object _FileLock = new object();

        public static bool ContainsKey(string key)
        {
            lock (_FileLock)
                return Load().ContainsKey(key);
        }

        public static int Get(string key, int defaultValue)
        {
            lock (_FileLock)
                return Load().TryGetValue(key, out var value) ? int.Parse(value) : defaultValue;
        }

        public static void Set(string key, int value)
        {
            lock (_FileLock)
            {
                var preferences = Load();
                preferences[key] = value.ToString();
                File.WriteAllLines(FilePath, preferences.Select(pair => pair.Key + "=" + pair.Value));
            }
        }
    }

    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Granted
    }

    public static class Permissions
    {
        public abstract class BasePermission { }

        public class StorageWrite : BasePermission { }

        public class Photos : BasePermission { }

        /// <summary>
        /// Both calls report Granted here with no prompt, while Xamarin.Essentials asks the user on
        /// RequestAsync and can report Denied.
        /// </summary>
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission =>
            Task.FromResult(PermissionStatus.Granted);

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission =>
            Task.FromResult(PermissionStatus.Granted);
    }

    public class FileResult
    {
        public FileResult(string fullPath) => FullPath = fullPath;

        public string FullPath { get; }
    }

    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    public static class MediaPicker
    {
        /// <summary>
        /// This is fixed at true here, while in Xamarin.Essentials it depends on the device having
        /// a camera that can capture.
        /// </summary>
        public static bool IsCaptureSupported => true;

        public static Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null) => Ask("gallery: path of the photo to pick (empty cancels)");

        public static Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) =>
            Ask($"camera: {options?.Title}: path of the photo taken (empty cancels)");

        static Task<FileResult> Ask(string prompt)
        {
            Console.WriteLine(prompt);
            var path = Console.ReadLine()?.Trim();
            return Task.FromResult(string.IsNullOrEmpty(path) ? null : new FileResult(path));
        }
    }

    public static class AppInfo
    {
        public static string PackageName => Assembly.GetEntryAssembly()?.GetName().Name;
    }

    public static class VersionTracking
    {
        public static string CurrentVersion => Assembly.GetEntryAssembly()?.GetName().Version?.ToString();
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            Console.WriteLine($"browser: {uri}");
            return Task.CompletedTask;
        }
    }

    public class ShareFile
    {
        public ShareFile(string fullPath) => FullPath = fullPath;

        public string FullPath { get; }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }

        public ShareFile File { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareFileRequest request)
        {
            Console.WriteLine($"share: {request.Title}: {request.File.FullPath}");
            return Task.CompletedTask;
        }
    }
}
