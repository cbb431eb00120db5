// Stand-in for Siemens.Engineering (TIA Portal Openness): drive objects, their parameters,
// telegrams and the drive functions. Offline parameters live in the project; online ones are the
// drive's, copied from the project by a download. The drive behind the online objects finishes
// what it is asked at once: p3900, p1910, p1960 and p971 read 0 again right after being set.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Engineering.HW;
using Siemens.Engineering.MC.Drives.DFI;
using Siemens.Engineering.MC.Drives.Enums;

namespace Siemens.Engineering.MC.Drives
{
    public enum TelegramType { MainTelegram, SupplementaryTelegram, AdditionalTelegram }

    public class DriveObjectContainer
    {
        internal DriveObjectContainer(DriveObject driveObject) { DriveObjects = new List<DriveObject> { driveObject }; }

        public IList<DriveObject> DriveObjects { get; }
    }

    public class OnlineDriveObjectContainer
    {
        internal OnlineDriveObjectContainer(Device device, DriveObject driveObject)
        {
            OnlineDriveObjects = new List<OnlineDriveObject> { new OnlineDriveObject(device, driveObject) };
        }

        public IList<OnlineDriveObject> OnlineDriveObjects { get; }
    }

    /// <summary>The drive object types r107 reports: 1 control unit, 10 line module, 11 servo, 12 vector, 200 TM31.</summary>
    [Serializable]
    public class DriveObject
    {
        [NonSerialized] internal DriveParameterComposition OnlineParameters;
        [NonSerialized] internal DriveParameterComposition RomParameters;
        internal DriveObject(int type) { Parameters.Find("r107").Value = type; }

        public DriveParameterComposition Parameters { get; } = new DriveParameterComposition();
        public TelegramComposition Telegrams { get; } = new TelegramComposition();
        internal EncoderConfiguration Encoder;

        public T GetService<T>() where T : class => typeof(T) == typeof(DriveFunctionInterface) ? new DriveFunctionInterface(this) as T : null;
    }

    public class OnlineDriveObject
    {
        private readonly Device device;
        private readonly DriveObject driveObject;

        internal OnlineDriveObject(Device device, DriveObject driveObject) { this.device = device; this.driveObject = driveObject; }

        public DriveParameterComposition Parameters =>
            device.Online ? driveObject.OnlineParameters : throw new InvalidOperationException("The device " + device.Name + " is not online.");

        public T GetService<T>() where T : class => typeof(T) == typeof(OnlineDriveFunctionInterface) ? new OnlineDriveFunctionInterface(device) as T : null;
    }

    /// <summary>
    /// Parameter names are p or r, a number and an optional index, such as p96, r2131 or
    /// p1300[0]; any other name (a plain number, a misspelling) is not found.
    /// </summary>
    [Serializable]
    public class DriveParameterComposition
    {
        private static readonly Regex Names = new Regex(@"^[pr]\d{1,5}(\[\d{1,3}\])?$");
        private readonly Dictionary<string, DriveParameter> parameters = new Dictionary<string, DriveParameter>();
        internal bool Online;

        /// <summary>
        /// Here any well-formed name gives a parameter, created on first lookup with the value 0.
        /// The library's Find returns null for a parameter the drive object does not have.
        /// </summary>
        public DriveParameter Find(string name)
        {
            if (name == null || !Names.IsMatch(name)) return null;
            if (!parameters.TryGetValue(name, out DriveParameter parameter))
                parameters[name] = parameter = new DriveParameter(this, name, 0);
            return parameter;
        }

        internal void CopyFrom(DriveParameterComposition source)
        {
            foreach (var p in source.parameters.Values)
                Find(p.Name).Value = p.Value;
        }

        internal DriveParameterComposition Copy(bool online)
        {
            var copy = new DriveParameterComposition { Online = online };
            foreach (var p in parameters.Values)
                copy.parameters[p.Name] = new DriveParameter(copy, p.Name, p.Value);
            return copy;
        }
    }

    [Serializable]
    public class DriveParameter
    {
        private static readonly string[] FinishedAtOnce = { "p3900", "p1910", "p1960", "p971" };
        private readonly DriveParameterComposition owner;
        private object value;
        private DriveParameter[] bits;

        internal DriveParameter(DriveParameterComposition owner, string name, object value) { this.owner = owner; Name = name; this.value = value; }

        public string Name { get; }

        /// <summary>A number, or another parameter (or one of its bits) linked as the source.</summary>
        public object Value
        {
            get => value;
            set => this.value = owner.Online && FinishedAtOnce.Contains(Name) ? 0 : value;
        }

        /// <summary>Bit n is the parameter "name.n".</summary>
        public DriveParameter[] Bits => bits ?? (bits = Enumerable.Range(0, 32).Select(n => new DriveParameter(owner, Name + "." + n, 0)).ToArray());
    }

    [Serializable]
    public class TelegramComposition
    {
        private readonly Telegram main = new Telegram();
        private readonly List<Telegram> additional = new List<Telegram>();

        public Telegram Find(TelegramType type) => type == TelegramType.MainTelegram ? main : additional.FirstOrDefault();

        public bool CanInsertAdditionalTelegram(int sendLength, int receiveLength) => sendLength > 0 && receiveLength > 0 && additional.Count == 0;

        public Telegram InsertAdditionalTelegram(int sendLength, int receiveLength)
        {
            if (!CanInsertAdditionalTelegram(sendLength, receiveLength))
                throw new InvalidOperationException("No additional telegram of this size fits.");
            var telegram = new Telegram();
            telegram.ChangeSize(AddressIoType.Output, sendLength, true);
            telegram.ChangeSize(AddressIoType.Input, receiveLength, true);
            additional.Add(telegram);
            return telegram;
        }
    }

    [Serializable]
    public class Telegram
    {
        private static readonly int[] Known = { 1, 2, 3, 4, 5, 6, 7, 9, 20, 102, 103, 105, 106, 110, 111, 352, 353, 354, 370, 371, 390, 391, 392, 393, 394, 395, 396, 999 };
        private int number = 1;
        private readonly int[] sizes = new int[2];

        public int TelegramNumber
        {
            get => number;
            set => number = CanChangeTelegram(value) ? value : throw new ArgumentException("Telegram " + value + " is not offered here.");
        }

        public bool CanChangeTelegram(int telegramNumber) => Known.Contains(telegramNumber);

        /// <summary>
        /// The third argument is ignored and any size, zero or negative included, is stored
        /// unchecked, so this always returns true. The library reports a size change it cannot make
        /// by returning false.
        /// </summary>
        public bool ChangeSize(AddressIoType ioType, int size, bool allowed)
        {
            sizes[(int)ioType] = size;
            return true;
        }
    }
}

namespace Siemens.Engineering.MC.Drives.Enums
{
    public enum MotorType { InductionMotor = 1 }
    public enum EncoderInterface { HTL = 1 }
    public enum EncoderType { IncrementalEncoder = 2 }
    public enum AbsoluteIncrementalFlag { AbsoluteEncoder = 0, IncrementalEncoder = 1 }
    public enum RotaryLinearFlag { RotaryEncoder = 0 }
}

namespace Siemens.Engineering.MC.Drives.DFI
{
    public class DriveFunctionInterface
    {
        internal DriveFunctionInterface(DriveObject driveObject)
        {
            HardwareProjection = new HardwareProjection(driveObject);
            DriveObjectFunctions = new DriveObjectFunctions(driveObject);
        }

        public HardwareProjection HardwareProjection { get; }
        public DriveObjectFunctions DriveObjectFunctions { get; }
    }

    [Serializable]
    public class ConfigurationEntry
    {
        public int Number { get; internal set; }
        public string Name { get; internal set; }
        public object Value { get; set; }
    }

    [Serializable]
    public class MotorConfiguration
    {
        public IList<ConfigurationEntry> RequiredConfigurationEntries { get; } = new List<ConfigurationEntry>();
        public IList<ConfigurationEntry> OptionalConfigurationEntries { get; } = new List<ConfigurationEntry>();

        internal void Add(IList<ConfigurationEntry> list, string name) =>
            list.Add(new ConfigurationEntry { Name = name, Number = int.Parse(name.Substring(1).Split('.')[0]), Value = 0 });
    }

    [Serializable]
    public class EncoderConfiguration : MotorConfiguration
    {
        internal bool Absolute;
    }

    /// <summary>Motor and encoder projection: the entries the drive asks for, checked and written as parameters.</summary>
    public class HardwareProjection
    {
        private static readonly int[] NameplateEntries = { 304, 305, 307, 308, 310, 311 };
        private readonly DriveObject driveObject;

        internal HardwareProjection(DriveObject driveObject) { this.driveObject = driveObject; }

        public bool SetMotorType(MotorType motorType, ushort motorIndex)
        {
            driveObject.Parameters.Find("p300[" + motorIndex + "]").Value = (int)motorType;
            return true;
        }

        /// <summary>
        /// The motor index is ignored here: every index gets the same fixed entry list with all
        /// values 0. The library returns the entries of the motor data set that the index selects.
        /// </summary>
        public MotorConfiguration GetCurrentMotorConfiguration(ushort motorIndex)
        {
            var configuration = new MotorConfiguration();
            foreach (var n in new[] { 304, 305, 306, 307, 308, 309, 310, 311, 335 })
                configuration.Add(configuration.RequiredConfigurationEntries, "p" + n);
            configuration.Add(configuration.OptionalConfigurationEntries, "p340");
            return configuration;
        }

        /// <summary>Refuses nameplate data that is not above zero, or a power factor above 1.</summary>
        public bool ProjectMotorConfiguration(MotorConfiguration configuration, ushort motorIndex)
        {
            var nameplate = configuration.RequiredConfigurationEntries.Where(e => NameplateEntries.Contains(e.Number));
            if (nameplate.Any(e => Convert.ToDouble(e.Value) <= 0 || (e.Number == 308 && Convert.ToDouble(e.Value) > 1)))
                return false;
            Write(configuration);
            return true;
        }

        /// <summary>
        /// Only the absolute/incremental flag is kept here. The interface, encoder type,
        /// rotary/linear flag and encoder number are ignored, though the library configures the
        /// encoder from them.
        /// </summary>
        public bool SetEncoder(EncoderInterface encoderInterface, EncoderType encoderType, AbsoluteIncrementalFlag absoluteIncremental, RotaryLinearFlag rotaryLinear, ushort encoderNumber)
        {
            driveObject.Encoder = new EncoderConfiguration { Absolute = absoluteIncremental == AbsoluteIncrementalFlag.AbsoluteEncoder };
            return true;
        }

        /// <summary>
        /// The encoder number is ignored, so every number sees the encoder set last. The library
        /// answers for the encoder that the number selects.
        /// </summary>
        public EncoderConfiguration GetCurrentEncoderConfiguration(ushort encoderNumber)
        {
            var set = driveObject.Encoder ?? throw new InvalidOperationException("No encoder is set.");
            var configuration = new EncoderConfiguration { Absolute = set.Absolute };
            var names = "p404.12 p404.13 p404.14 p404.20 p404.21 p404.22 p405.0 p405.1 p405.2 p408 p410.0 p410.1 p418 p419 p425 p432 p433".Split(' ');
            if (set.Absolute)
                names = names.Concat("p404.2 p421 p423 p429.0".Split(' ')).ToArray();
            foreach (var name in names)
                configuration.Add(configuration.RequiredConfigurationEntries, name);
            return configuration;
        }

        /// <summary>Refuses an encoder without pulses per revolution (p408).</summary>
        public bool ProjectEncoderConfiguration(EncoderConfiguration configuration, ushort encoderNumber)
        {
            if (configuration.RequiredConfigurationEntries.Any(e => e.Name == "p408" && Convert.ToDouble(e.Value) <= 0))
                return false;
            Write(configuration);
            return true;
        }

        /// <summary>Entry "pN" goes to pN, entry "pN.b" to bit b of pN.</summary>
        private void Write(MotorConfiguration configuration)
        {
            foreach (var entry in configuration.RequiredConfigurationEntries.Concat(configuration.OptionalConfigurationEntries))
            {
                string[] name = entry.Name.Split('.');
                DriveParameter parameter = driveObject.Parameters.Find(name[0]);
                (name.Length > 1 ? parameter.Bits[int.Parse(name[1])] : parameter).Value = entry.Value;
            }
        }
    }

    public class DriveObjectFunctions
    {
        internal DriveObjectFunctions(DriveObject driveObject) { DriveObjectTypeHandler = new DriveObjectTypeHandler(driveObject); }

        public DriveObjectTypeHandler DriveObjectTypeHandler { get; }
    }

    public class DriveObjectType
    {
        internal int Code;
        public string Name { get; internal set; }
    }

    public class DriveObjectTypeComposition : Composition<DriveObjectType> { }

    /// <summary>A servo axis can become a vector axis and back.</summary>
    public class DriveObjectTypeHandler
    {
        private readonly DriveObject driveObject;

        internal DriveObjectTypeHandler(DriveObject driveObject)
        {
            this.driveObject = driveObject;
            PossibleDriveObjectTypes.List.Add(new DriveObjectType { Name = "High dynamic (servo)", Code = 11 });
            PossibleDriveObjectTypes.List.Add(new DriveObjectType { Name = "Universal (vector)", Code = 12 });
        }

        public DriveObjectTypeComposition PossibleDriveObjectTypes { get; } = new DriveObjectTypeComposition();

        public bool ChangeDriveObjectType(DriveObjectType type)
        {
            int current = Convert.ToInt32(driveObject.Parameters.Find("r107").Value);
            if (type == null || (current != 11 && current != 12))
                return false;
            driveObject.Parameters.Find("r107").Value = type.Code;
            return true;
        }
    }

    public class OnlineDriveFunctionInterface
    {
        internal OnlineDriveFunctionInterface(Device device) { DriveDomainFunctions = new DriveDomainFunctions(device); }

        public DriveDomainFunctions DriveDomainFunctions { get; }
    }

    public class DriveDomainFunctions
    {
        private readonly Device device;

        internal DriveDomainFunctions(Device device) { this.device = device; }

        /// <summary>Keeps the online values of every drive object of the device as the ones saved in ROM.</summary>
        public void PerformRAMtoROMCopyAllDriveObject()
        {
            if (!device.Online)
                throw new InvalidOperationException("The device " + device.Name + " is not online.");
            foreach (var driveObject in device.DriveObjects())
                driveObject.RomParameters = driveObject.OnlineParameters.Copy(true);
        }
    }
}
