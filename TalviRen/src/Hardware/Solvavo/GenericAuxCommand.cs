/*
 * Wraps any command enum value, or a bare byte tagged as RawAuxCommand, in one struct so that
 * commands for different devices can share collections and comparisons. Implicit conversions wrap
 * each device enum and plain bytes, and explicit ones cast back to a specific enum. Display names
 * come from CommandName, which tries the value's own enum and then each type in NameResolverTypes;
 * CommandTypesForAddress supplies that list per device address. Equality and the == and !=
 * operators compare only the numeric byte.
 */
using System;

namespace TalviRen.Hardware.Solvavo
{
    /// <summary>
    /// Generic struct that can hold any device-specific command, or a raw byte.
    /// This is useful for having a single collection that can contain multiple command types,
    /// and parsing response payloads that are device-specific.
    /// </summary>
    public struct GenericAuxCommand
    {
        /// <summary>
        /// Boxed enum value; its runtime type is what CommandType returns and what HasKnownType
        /// tests.
        /// </summary>
        private Enum _value;

        /// <summary>
        /// New commands resolve names against SolvavoCommand only; set NameResolverTypes to a list from
        /// CommandTypesForAddress to name commands from other devices.
        /// </summary>
        public GenericAuxCommand(Enum value)
        {
            this._value = value;
            // Every new instance shares the static solvavoCommandTypes array rather than a list
            // chosen for its device address.
            this.NameResolverTypes = solvavoCommandTypes;
        }

        public override string ToString()
        {
            return this.CommandName ?? "";
        }

        public string CommandName
        {
            get
            {
                // The value's own enum type is tried first, so a named device command resolves
                // without consulting the resolver list.
                string name = Enum.GetName(this._value.GetType(), this._value);
                if (name != null)
                    return name;

                // Resolver types are tried in array order and the first name found wins, so in the
                // per-device lists the device enum is consulted before SolvavoCommand.
                foreach (Type type in this.NameResolverTypes)
                {
                    name = Enum.GetName(type, this._value);
                    if (name != null)
                        return name;
                }

                // Fallback when no enum names the number: byte 5 gives "0x05" and byte 200 gives
                // "0xC8".
                return string.Format("0x{0:X2}", this.Byte);
            }
        }

        public Type CommandType
        {
            get
            {
                return this._value.GetType();
            }
        }

        public bool HasKnownType
        {
            get
            {
                // False only for values built from a raw byte through the implicit byte
                // conversion, which wraps them as RawAuxCommand.
                return this._value.GetType() != typeof(RawAuxCommand);
            }
        }

        /// <summary>
        /// CommandName iterates this list whenever the value's own enum has no name, so it must not
        /// be null when that happens.
        /// </summary>
        public Type[] NameResolverTypes { get; set; }

      /// <summary>
      /// Shared static lists handed out by reference from the constructor and
      /// CommandTypesForAddress; in each list the device-specific enums come first and
      /// SolvavoCommand last.
      /// </summary>
      static Type[] solvavoCommandTypes = new Type[] { typeof(SolvavoCommand) };
      static Type[] shutterMainCommandTypes = new Type[] { typeof(ShutterMainCommand), typeof(SolvavoCommand) };
      static Type[] shutterAxisCommandTypes = new Type[] { typeof(ShutterAxisCommand), typeof(SolvavoCommand) };
      static Type[] welteriaAxisCommandTypes = new Type[] { typeof(WelteRiaAxisCommand), typeof(SolvavoCommand) };
      static Type[] welteriaOtaControllerCommandTypes = new Type[] { typeof(WelteRiaHeaterFanCommand), typeof(WelteRiaM3Command), typeof(WelteRiaTemperatureCommand), typeof(SolvavoCommand) };
      /// <summary>
      /// Picks which enums can name a command byte from the given device address; the SolvavoCommand
      /// list is the default for any address not listed.
      /// </summary>
      public static Type[] CommandTypesForAddress(AuxAddress address)
      {
         // Several addresses share a list; OtaController and Series5Controller get the three
         // WelteRia heater/fan, M3 and temperature enums ahead of SolvavoCommand.
         switch(address)
         {
         case AuxAddress.SolvavoFocusAndTemp:
         case AuxAddress.SolvavoRotatorAndFan:
            return solvavoCommandTypes;
         case AuxAddress.DeltaT:
            return solvavoCommandTypes;
         case AuxAddress.FlapperMainController:
            return shutterMainCommandTypes;
         case AuxAddress.FlapperShutter1:
         case AuxAddress.FlapperShutter2:
         case AuxAddress.FlapperShutter3:
         case AuxAddress.FlapperShutter4:
            return shutterAxisCommandTypes;
         case AuxAddress.WelteRiaBaseController:
             return solvavoCommandTypes;
         case AuxAddress.OtaController:
         case AuxAddress.Series5Controller:
                return welteriaOtaControllerCommandTypes;
         case AuxAddress.Rot11:
         case AuxAddress.Rot12:
         case AuxAddress.Rot13:
         case AuxAddress.Rot14:
         case AuxAddress.Foc11:
         case AuxAddress.Foc12:
         case AuxAddress.Foc13:
         case AuxAddress.Foc14:
            return welteriaAxisCommandTypes;
         case AuxAddress.LSeries:
            return solvavoCommandTypes;
         // These three addresses break out of the switch and get the same solvavoCommandTypes
         // default as any address not listed.
         case AuxAddress.ActuatorExpanderBoard:
            break;
         case AuxAddress.PlaceholderIrisMaybe:
            break;
         case AuxAddress.ElmoHat:
            break;
         }
         return solvavoCommandTypes;
      }

        public override bool Equals(object obj)
        {
            // Compares only Byte, so the enum types need not match: a RawAuxCommand 5 equals any
            // device command whose value is 5.
            return this.Byte == ((GenericAuxCommand)obj).Byte;
        }

        public static bool operator ==(GenericAuxCommand a, GenericAuxCommand b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(GenericAuxCommand a, GenericAuxCommand b)
        {
            return !a.Equals(b);
        }

        public override int GetHashCode()
        {
            return this._value.GetHashCode();
        }

        public Byte Byte
        {
            get
            {
                // Convert.ToByte converts the enum's number and throws OverflowException if that
                // number lies outside 0–255.
                return Convert.ToByte(this._value);
            }
        }

        #region conversions
        public static implicit operator GenericAuxCommand(byte b)
        {
            // Bytes are wrapped as RawAuxCommand, so their name comes from the resolver list or
            // from the hex fallback.
            return new GenericAuxCommand((RawAuxCommand)b);
        }

        public static implicit operator GenericAuxCommand(DorrovanAuxCommand value)
        {
            return new GenericAuxCommand(value);
        }

        public static implicit operator GenericAuxCommand(SolvavoCommand value)
        {
            return new GenericAuxCommand(value);
        }

        public static implicit operator GenericAuxCommand(WelteRiaAxisCommand value)
        {
            return new GenericAuxCommand(value);
        }

        public static implicit operator GenericAuxCommand(WelteRiaHeaterFanCommand value)
        {
            return new GenericAuxCommand(value);
        }

        public static implicit operator GenericAuxCommand(WelteRiaM3Command value)
        {
            return new GenericAuxCommand(value);
        }

        public static implicit operator GenericAuxCommand(WelteRiaTemperatureCommand value)
        {
            return new GenericAuxCommand(value);
        }

        public static implicit operator GenericAuxCommand(ShutterAxisCommand value)
        {
            return new GenericAuxCommand(value);
        }

        public static implicit operator GenericAuxCommand(ShutterMainCommand value)
        {
            return new GenericAuxCommand(value);
        }

        public static explicit operator SolvavoCommand(GenericAuxCommand command)
        {
            // The explicit casts return the stored value as the requested enum; they never consult
            // NameResolverTypes.
            return (SolvavoCommand)command._value;
        }

        public static explicit operator WelteRiaAxisCommand(GenericAuxCommand command)
        {
            return (WelteRiaAxisCommand)command._value;
        }

        public static explicit operator WelteRiaHeaterFanCommand(GenericAuxCommand command)
        {
            return (WelteRiaHeaterFanCommand)command._value;
        }

        public static explicit operator WelteRiaM3Command(GenericAuxCommand command)
        {
            return (WelteRiaM3Command)command._value;
        }

        public static explicit operator WelteRiaTemperatureCommand(GenericAuxCommand command)
        {
            return (WelteRiaTemperatureCommand)command._value;
        }

        public static explicit operator ShutterAxisCommand(GenericAuxCommand command)
        {
            return (ShutterAxisCommand)command._value;
        }

        public static explicit operator ShutterMainCommand(GenericAuxCommand command)
        {
            return (ShutterMainCommand)command._value;
        }
        #endregion
    }
}
