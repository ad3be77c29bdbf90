// Stand-in for the toast of Xamarin.CommunityToolkit: the device shows the toast, here one line on standard output.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class VisualElementExtension
    {
        public static Task DisplayToastAsync(this VisualElement element, string message, int durationMilliseconds = 3000)
        {
            Console.WriteLine($"toast: {message}");
            return Task.CompletedTask;
        }
    }
}
