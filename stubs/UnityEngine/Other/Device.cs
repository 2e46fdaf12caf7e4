// Stands in for Unity's device and platform queries (Screen, SystemInfo, QualitySettings, SleepTimeout, platform enums): a headless desktop with no GPU.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3 }
    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
    public enum NPOTSupport { None = 0, Restricted = 1, Full = 2 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here, unlike Unity, where width and height are read-only and change through
        /// Screen.SetResolution.
        /// </summary>
        public static int width { get; set; } = 1334;
        public static int height { get; set; } = 750;
        public static float dpi { get; set; } = 326f;
        public static bool fullScreen { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class QualitySettings
    {
        public static string[] names => new[] { "Default" };
        public static int GetQualityLevel() => 0;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Headless";
        public static string deviceName => Environment.MachineName;
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static int processorCount => Environment.ProcessorCount;
        public static int processorFrequency => 0;
        public static string processorType => RuntimeInformation.ProcessArchitecture.ToString();
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
        public static string graphicsDeviceName => "Null Device";
        public static string graphicsDeviceVendor => "Headless";
        public static string graphicsDeviceVersion => "NULL 1.0";
        public static Rendering.GraphicsDeviceType graphicsDeviceType => Rendering.GraphicsDeviceType.Null;
        public static int graphicsMemorySize => 0;
        public static int maxTextureSize => 8192;
        public static NPOTSupport npotSupport => NPOTSupport.Full;
        public static int supportedRenderTargetCount => 8;
        public static bool supports3DTextures => true;
        public static bool supportsComputeShaders => false;
        public static bool supportsImageEffects => true;
        public static bool supportsRenderToCubemap => true;
        public static bool supportsShadows => false;
        public static bool supportsSparseTextures => false;
        /// <summary>
        /// The format argument is ignored; every format answers true.
        /// </summary>
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { Null = 4 }
}
