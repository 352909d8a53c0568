/*
 * Keeps a static registry of camera driver kinds, each pairing a string ID and a display name with
 * a factory that builds the driver. The static fields below register the built-in kinds while the
 * class initializes, and GetByID and GetKnownDrivers read that registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalviRen.Drivers.Camera
{
    public class CameraDriverDescriptor
    {
        /// <summary>
        /// This has no initializer and is created lazily in Register, because the descriptor fields
        /// below call Register during type initialization.
        /// </summary>
        private static Dictionary<string, CameraDriverDescriptor> _registeredDrivers;

        /// <summary>
        /// Static initializers run in textual order, so None is registered first.
        /// </summary>
        public static CameraDriverDescriptor None = Register("none", "No Camera", () => new NullCameraDriver());

		public static CameraDriverDescriptor Ascom = Register("ascom", "ASCOM Camera", () => new AscomCameraDriver());
        public static CameraDriverDescriptor Maxim = Register("maxim", "MaxIm DL Camera", () => new MaximCameraDriver());
        public static CameraDriverDescriptor Sbig = Register("sbig", "SBIG Camera", () => new SbigCameraDriver());
        public static CameraDriverDescriptor Apogee = Register("apogee", "Apogee Camera", () => new ApogeeCameraDriver());

        public string Name;
        public string ID;
        public Func<CameraDriver> CreateDriverFunc;

        public static CameraDriverDescriptor Register(string id, string name, Func<CameraDriver> createDriverFunc)
        {
            if (_registeredDrivers == null)
            {
                _registeredDrivers = new Dictionary<string, CameraDriverDescriptor>();
            }
            var desc = new CameraDriverDescriptor(id, name, createDriverFunc);
            // Registering an ID a second time replaces the dictionary entry, but descriptors
            // returned earlier stay as they were.
            _registeredDrivers[id] = desc;
            return desc;
        }

        public static CameraDriverDescriptor GetByID(string id)
        {
            if (_registeredDrivers == null) return null;
            CameraDriverDescriptor cam;
            // An unknown ID gives null rather than an exception; a null ID makes TryGetValue throw
            // ArgumentNullException.
            if (_registeredDrivers.TryGetValue(id, out cam))
            {
                return cam;
            }
            return null;
        }

        public static List<CameraDriverDescriptor> GetKnownDrivers()
        {
            if (_registeredDrivers == null) return new List<CameraDriverDescriptor>();
            var drivers = _registeredDrivers.Values.ToList();
            // The sort uses culture-sensitive CompareTo on display names, so "Apogee Camera" comes
            // before "ASCOM Camera"; an ordinal comparison would reverse them.
            drivers.Sort(delegate(CameraDriverDescriptor a, CameraDriverDescriptor b)
            {
                return a.Name.CompareTo(b.Name);
            });
            return drivers;
        }

        public CameraDriverDescriptor(string id, string name, Func<CameraDriver> createDriverFunc)
        {
            ID = id;
            Name = name;
            CreateDriverFunc = createDriverFunc;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
