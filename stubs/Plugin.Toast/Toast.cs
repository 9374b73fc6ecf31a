// Stand-in for the Plugin.Toast package: a toast is one line on standard output.
using System;
using Plugin.Toast.Abstractions;

namespace Plugin.Toast.Abstractions
{
    public enum ToastLength
    {
        Short,
        Long
    }

    public interface IToastPopUp
    {
        void ShowToastMessage(string message, ToastLength length);
        void ShowToastWarning(string message, ToastLength length);
        void ShowToastError(string message, ToastLength length);
        void ShowToastSuccess(string message, ToastLength length);
    }
}

namespace Plugin.Toast
{
    public static class CrossToastPopUp
    {
        public static bool IsSupported => true;

        public static IToastPopUp Current { get; } = new ConsoleToast();

        class ConsoleToast : IToastPopUp
        {
            /// <summary>
            /// This stub ignores the length argument, while Plugin.Toast uses it to show the toast
            /// for a short or long time.
            /// </summary>
            public void ShowToastMessage(string message, ToastLength length) => Console.WriteLine($"toast info: {message}");
            public void ShowToastWarning(string message, ToastLength length) => Console.WriteLine($"toast warning: {message}");
            public void ShowToastError(string message, ToastLength length) => Console.WriteLine($"toast error: {message}");
            public void ShowToastSuccess(string message, ToastLength length) => Console.WriteLine($"toast success: {message}");
        }
    }
}
