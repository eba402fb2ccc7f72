/*
 * Fills the environment section of a crash report. OS and runtime strings come from Environment
 * and the local time zone. The window, browser and screen sizes all copy the optional bounds, and
 * the bounds width picks the model name. Processor count, memory, disk, colour, CPU, maker and
 * browser fields are fixed values.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net.Sockets;
using System.Runtime.InteropServices;


namespace QuavoRo
{
    [JsonObject(Id = "Environment")]
    public class MyEnvironment
    {
        /// <summary>
        /// Native layout struct; the constructor does not use it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SYSTEM_INFO_WCE50
        {
            /// <summary>
            /// U2 marshals as 16 bits and U4 as 32; with sequential layout, the field order here is
            /// the native field order.
            /// </summary>
            [MarshalAs(UnmanagedType.U2)]
            public short wProcessorArch;
            [MarshalAs(UnmanagedType.U2)]
            public short wReserved;
            [MarshalAs(UnmanagedType.U4)]
            public int dwPageSize;
            public UInt32 lpMinimumApplicationAddress;
            public UInt32 lpMaximumApplicationAddress;
            [MarshalAs(UnmanagedType.U4)]
            public int dwActiveProcessorMask;
            [MarshalAs(UnmanagedType.U4)]
            public int dwNumberOfProcessors;
            [MarshalAs(UnmanagedType.U4)]
            public int dwProcessorType;
            [MarshalAs(UnmanagedType.U4)]
            public int dwAllocationGranularity;
            [MarshalAs(UnmanagedType.U2)]
            public short dwProcessorLevel;
            [MarshalAs(UnmanagedType.U2)]
            public short dwProcessorRevision;


        }


        /// <summary>
        /// The constructor does not fill this struct either.
        /// </summary>
        public struct SystemInfo
        {
            internal ushort wReserved; // NOT USED
            public int PageSize;
            public int MinimumApplicationAddress;
            public int MaximumApplicationAddress;
            public int ActiveProcessorMask;
            public int NumberOfProcessors;
            public int AllocationGranularity;
            public short ProcessorLevel;
            public short ProcessorRevision;
        };
        public int processorCount { get; set; }
        public string osVersion { get; set; }
        public int windowBoundsWidth { get; set; }
        public int windowBoundsHeight { get; set; }
        /// <summary>
        /// Only properties marked with JsonProperty get hyphenated keys such as browser-Width; the
        /// rest serialize under their own names.
        /// </summary>
        [JsonProperty("browser-Width")]
        public int BrowserWidth { get; set; }
        [JsonProperty("browser-Height")]
        public int BrowserHeight { get; set; }
        [JsonProperty("screen-Width")]
        public int ScreenWidth { get; set; }
        [JsonProperty("screen-Height")]
        public int ScreenHeight { get; set; }
        public double resolutionScale { get; set; }
        [JsonProperty("color-Depth")]
        public int ColorDepth { get; set; }
        public string currentOrientation { get; set; }
        public string cpu { get; set; }
        public string packageVersion { get; set; }
        public string architecture { get; set; }
        public string deviceManufacturer { get; set; }
        public string model { get; set; }
        public UInt32 totalPhysicalMemory { get; set; }
        public UInt32 availablePhysicalMemory { get; set; }
        public UInt32 totalVirtualMemory { get; set; }
        public UInt32 availableVirtualMemory { get; set; }
        public List<double> diskSpaceFree { get; set; }
        public string deviceName { get; set; }
        public string locale { get; set; }
        public int utcOffset { get; set; }
        public string browser { get; set; }
        public string browserName { get; set; }
        [JsonProperty("browser-Version")]
        public string BrowserVersion { get; set; }
        public string platform { get; set; }
        /// <summary>
        /// With null bounds, all six size fields stay 0 and model becomes UNKNOWN; RaygunRestBody
        /// passes null through Details in both of its constructors.
        /// </summary>
        public MyEnvironment(Rectangle? bounds)
        {
            diskSpaceFree = new List<double>();
            // Fixed at 2, not read from the machine.
            processorCount = 2;

            osVersion = Environment.OSVersion.ToString();

            if (bounds.HasValue)
            {
                windowBoundsWidth = bounds.Value.Width;
                windowBoundsHeight = bounds.Value.Height;
                BrowserWidth = bounds.Value.Width;
                BrowserHeight = bounds.Value.Height;
                ScreenWidth = bounds.Value.Width;
                ScreenHeight = bounds.Value.Height;
            }

            resolutionScale = 1.0;
            ColorDepth = 24;
            currentOrientation = "Landscape";
            cpu = "Beijer Arm";
            // packageVersion holds the CLR version, not the assembly's version.
            packageVersion = Environment.Version.ToString();
            // architecture and platform both hold the PlatformID name, such as Win32NT or WinCE.
            architecture = Environment.OSVersion.Platform.ToString();
            deviceManufacturer = "Beijer";
            // Width 1024 gives the 10-inch part, 1280 the 12-inch part and 1920 PC DEBUG; any
            // other width, or no bounds, gives UNKNOWN. For example, bounds of 1280×800 give
            // 1009790-iX12inch.
            switch (bounds.HasValue ? bounds.Value.Width : 0)
            {
                case 1024:
                    model = "1008168-iX10inch";
                    break;
                case 1280:
                    model = "1009790-iX12inch";
                    break;
                case 1920:
                    model = "PC DEBUG";
                    break;
                default:
                    model = "UNKNOWN";
                    break;
            }
            // Memory figures are constants: total physical memory is 2 and every other figure is
            // 0.
            totalPhysicalMemory = 2;
            availablePhysicalMemory = 0;
            totalVirtualMemory = 0;
            availableVirtualMemory = 0;
            // A single 0.0 entry, so the list serializes with one element.
            diskSpaceFree.Add(0.0);
            deviceName = "Ralrinor S Series Roaster";
            TimeZoneInfo tzi = TimeZoneInfo.Local;
            // locale holds the time zone's standard name, not a culture name.
            locale = tzi.StandardName;
            // Uses the offset at the current instant, so daylight saving counts. Convert.ToInt32
            // rounds halves to even, so +5:30 gives 6 and +4:30 gives 4.
            utcOffset = Convert.ToInt32(tzi.GetUtcOffset(DateTime.UtcNow).TotalHours);
            browser = "ie";
            browserName = "ie";
            BrowserVersion = "CE Version";
            platform = Environment.OSVersion.Platform.ToString();
        }
    }
}
