// Stand-in for the device's picture picker and camera: hands back the image file named by STANDIN_PICTURE, or null (cancelled) when unset.
using System;

public static class DevicePictures
{
    public static string PicturePath { get; set; } = Environment.GetEnvironmentVariable("STANDIN_PICTURE");

    public static void PickImage(Action<string> onPicked)
    {
        onPicked(string.IsNullOrEmpty(PicturePath) ? null : PicturePath);
    }

    public static void TakePicture(Action<string> onTaken)
    {
        onTaken(string.IsNullOrEmpty(PicturePath) ? null : PicturePath);
    }
}
