using System.CodeDom.Compiler;
using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    /// <summary>
    /// ATTENTION: Ce fichier est généré automatiquement lors du processus de build!
    /// Modifications seront écrasées pendant la compilation!
    /// </summary>
    [GeneratedCode("Veltalix.Mobile.TalviDor", "10-04-2020")]
    public sealed class IOSHardware: IValue
    {
        #region ENUM
        public static readonly IOSHardware Unknown = new IOSHardware(0, nameof(Unknown), "Autres");
        public static readonly IOSHardware iPhone = new IOSHardware(1, nameof(iPhone), "iPhone");
        public static readonly IOSHardware iPhone3G = new IOSHardware(2, nameof(iPhone3G), "iPhone 3G");
        public static readonly IOSHardware iPhone3GS = new IOSHardware(3, nameof(iPhone3GS), "iPhone 3GS");
        public static readonly IOSHardware iPhone4 = new IOSHardware(4, nameof(iPhone4), "iPhone 4");
        public static readonly IOSHardware iPhone4S = new IOSHardware(5, nameof(iPhone4S), "iPhone 4S");
        public static readonly IOSHardware iPhone5 = new IOSHardware(6, nameof(iPhone5), "iPhone 5");
        public static readonly IOSHardware iPhone5c = new IOSHardware(7, nameof(iPhone5c), "iPhone 5c");
        public static readonly IOSHardware iPhone5s = new IOSHardware(8, nameof(iPhone5s), "iPhone 5s");
        public static readonly IOSHardware iPhone6Plus = new IOSHardware(9, nameof(iPhone6Plus), "iPhone 6 Plus");
        public static readonly IOSHardware iPhone6 = new IOSHardware(10, nameof(iPhone6), "iPhone 6");
        public static readonly IOSHardware iPhone6S = new IOSHardware(11, nameof(iPhone6S), "iPhone 6S");
        public static readonly IOSHardware iPhone6SPlus = new IOSHardware(12, nameof(iPhone6SPlus), "iPhone 6S Plus");
        public static readonly IOSHardware iPhoneSE = new IOSHardware(13, nameof(iPhoneSE), "iPhone SE");
        public static readonly IOSHardware iPhone7 = new IOSHardware(14, nameof(iPhone7), "iPhone 7");
        public static readonly IOSHardware iPhone7Plus = new IOSHardware(15, nameof(iPhone7Plus), "iPhone 7 Plus");
        public static readonly IOSHardware iPhone8 = new IOSHardware(16, nameof(iPhone8), "iPhone 8");
        public static readonly IOSHardware iPhone8Plus = new IOSHardware(17, nameof(iPhone8Plus), "iPhone 8 Plus");
        public static readonly IOSHardware iPhoneX = new IOSHardware(18, nameof(iPhoneX), "iPhone X");
        public static readonly IOSHardware iPhoneXS = new IOSHardware(19, nameof(iPhoneXS), "iPhone XS");
        public static readonly IOSHardware iPhoneXSMax = new IOSHardware(20, nameof(iPhoneXSMax), "iPhone XS Max");
        public static readonly IOSHardware iPhoneXSMaxGlobal = new IOSHardware(21, nameof(iPhoneXSMaxGlobal), "iPhone XS Max Global");
        public static readonly IOSHardware iPhoneXR = new IOSHardware(22, nameof(iPhoneXR), "iPhone XR");
        public static readonly IOSHardware iPhone11 = new IOSHardware(23, nameof(iPhone11), "iPhone 11");
        public static readonly IOSHardware iPhone11Pro = new IOSHardware(24, nameof(iPhone11Pro), "iPhone 11 Pro");
        public static readonly IOSHardware iPhone11ProMax = new IOSHardware(25, nameof(iPhone11ProMax), "iPhone 11 Pro Max");
        public static readonly IOSHardware iPhoneSimulator = new IOSHardware(26, nameof(iPhoneSimulator), "iPhone Simulator");
        public static readonly IOSHardware iPhoneRetinaSimulator = new IOSHardware(27, nameof(iPhoneRetinaSimulator), "iPhone Retina Simulator");

        public static IEnumerable<IOSHardware> ToList() => new[] { Unknown, iPhone, iPhone3G, iPhone3GS, iPhone4, iPhone4S, iPhone5, iPhone5c, iPhone5s, iPhone6Plus, iPhone6, iPhone6S, iPhone6SPlus, iPhoneSE, iPhone7, iPhone7Plus, iPhone8, iPhone8Plus, iPhoneX, iPhoneXS, iPhoneXSMax, iPhoneXSMaxGlobal, iPhoneXR, iPhone11, iPhone11Pro, iPhone11ProMax, iPhoneSimulator, iPhoneRetinaSimulator };
        public static readonly System.Func<int, IOSHardware> From = FromCodeCore();
        public static readonly System.Func<string, IOSHardware> FromName = FromNameCore();
        #endregion

        readonly int _code;
        readonly string _label;
        readonly string _displayName;

        IOSHardware(int code, string label, string description)
        {
            _code = code;
            _label = label;
            _displayName = description;
        }

        public static implicit operator int(IOSHardware value) => value._code;

        public static implicit operator string(IOSHardware value) => value._label;

        public int Code => _code;
        public string Label => _label;
        public string DisplayName => _displayName;

        internal static System.Func<int, IOSHardware> FromCodeCore() {
            Dictionary<int, IOSHardware> d = new Dictionary<int, IOSHardware>(){{ 0, Unknown }, { 1, iPhone }, { 2, iPhone3G }, { 3, iPhone3GS }, { 4, iPhone4 }, { 5, iPhone4S }, { 6, iPhone5 }, { 7, iPhone5c }, { 8, iPhone5s }, { 9, iPhone6Plus }, { 10, iPhone6 }, { 11, iPhone6S }, { 12, iPhone6SPlus }, { 13, iPhoneSE }, { 14, iPhone7 }, { 15, iPhone7Plus }, { 16, iPhone8 }, { 17, iPhone8Plus }, { 18, iPhoneX }, { 19, iPhoneXS }, { 20, iPhoneXSMax }, { 21, iPhoneXSMaxGlobal }, { 22, iPhoneXR }, { 23, iPhone11 }, { 24, iPhone11Pro }, { 25, iPhone11ProMax }, { 26, iPhoneSimulator }, { 27, iPhoneRetinaSimulator }};
            return args => d[args];
        }
        internal static System.Func<string, IOSHardware> FromNameCore() {
            Dictionary<string, IOSHardware> d = new Dictionary<string, IOSHardware>(){{ "unknown", Unknown }, { "iphone", iPhone }, { "iphone3g", iPhone3G }, { "iphone3gs", iPhone3GS }, { "iphone4", iPhone4 }, { "iphone4s", iPhone4S }, { "iphone5", iPhone5 }, { "iphone5c", iPhone5c }, { "iphone5s", iPhone5s }, { "iphone6plus", iPhone6Plus }, { "iphone6", iPhone6 }, { "iphone6s", iPhone6S }, { "iphone6splus", iPhone6SPlus }, { "iphonese", iPhoneSE }, { "iphone7", iPhone7 }, { "iphone7plus", iPhone7Plus }, { "iphone8", iPhone8 }, { "iphone8plus", iPhone8Plus }, { "iphonex", iPhoneX }, { "iphonexs", iPhoneXS }, { "iphonexsmax", iPhoneXSMax }, { "iphonexsmaxglobal", iPhoneXSMaxGlobal }, { "iphonexr", iPhoneXR }, { "iphone11", iPhone11 }, { "iphone11pro", iPhone11Pro }, { "iphone11promax", iPhone11ProMax }, { "iphonesimulator", iPhoneSimulator }, { "iphoneretinasimulator", iPhoneRetinaSimulator }};
            return args => d[args.ToLower()];
        }
    }
}
