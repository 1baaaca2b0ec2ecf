// Stand-in for the Unity engine (UnityEngine.SystemInfo, DeviceType, NPOTSupport): plain headless version for this project.
using System;

namespace UnityEngine
{
    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3,
    }

    public enum NPOTSupport
    {
        None = 0,
        Restricted = 1,
        Full = 2,
    }

    /// <summary>
    /// Each value here is fixed, except processorCount, which comes from the .NET runtime; Unity
    /// reads them all from the device it runs on.
    /// </summary>
    public static class SystemInfo
    {
        public static string deviceModel => "Headless";
        public static string deviceName => "headless";
        /// <summary>
        /// Always Handheld, even on a desktop host, unlike Unity.
        /// </summary>
        public static DeviceType deviceType => DeviceType.Handheld;
        public static string deviceUniqueIdentifier => "headless-device-0000000000000001";
        public static string operatingSystem => "Headless OS";
        public static int processorCount => Environment.ProcessorCount;
        public static string processorType => "Headless CPU";
        public static int systemMemorySize => 4096;
        public static int graphicsDeviceID => 0;
        public static string graphicsDeviceName => "Headless GPU";
        public static string graphicsDeviceVendor => "Headless";
        public static int graphicsDeviceVendorID => 0;
        public static string graphicsDeviceVersion => "Headless 1.0";
        public static int graphicsMemorySize => 1024;
        public static int graphicsShaderLevel => 30;
        public static NPOTSupport npotSupport => NPOTSupport.Full;
        public static int supportedRenderTargetCount => 1;
        public static bool supports3DTextures => false;
        public static bool supportsAccelerometer => false;
        public static bool supportsComputeShaders => false;
        public static bool supportsGyroscope => false;
        public static bool supportsImageEffects => false;
        public static bool supportsInstancing => false;
        public static bool supportsLocationService => false;
        public static bool supportsRenderToCubemap => false;
        public static bool supportsShadows => false;
        public static bool supportsVibration => false;
    }
}
