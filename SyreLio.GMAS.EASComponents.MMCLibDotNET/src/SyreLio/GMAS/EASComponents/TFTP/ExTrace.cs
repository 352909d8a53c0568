using System;
using System.Diagnostics;
using System.Security.Permissions;
using System.Text;
using System.Reflection;

namespace SyreLio.GMAS.EASComponents.TFTP
{  
	public class ExTrace
	{  
		#region Config variable

		static bool    m_ShowParameters = false; // show the parameters in prefix
		static bool    m_ShowType       = true;  // show the type name in prefix
		static bool    m_ShowThreadId   = false; // show thread ID in prefix

		public static bool ShowParameters
		{
			get
			{
				return ExTrace.m_ShowParameters;
			}
			set
			{
				ExTrace.m_ShowParameters = value;
			}
		}
		public static bool ShowType
		{
			get
			{
				return ExTrace.m_ShowType;
			}
			set
			{
				ExTrace.m_ShowType = value;
			}
		} 
		public static bool ShowThreadId
		{
			get
			{
				return ExTrace.m_ShowThreadId;
			}
			set
			{
				ExTrace.m_ShowThreadId = value;
			}
		}

		#endregion Config variables

		#region Trace messages

		public static void ShowAppStart()
		{
			Trace.WriteLine("==================" + Assembly.GetCallingAssembly().FullName + 
							"==================");
		}

		public static string ShowException(Exception excp)
		{
			string message = "!! " + excp.Message + "-" + excp.StackTrace;
			if (excp.InnerException != null)
			{
				message += "\n INNER EXCEPTION:" + excp.InnerException.Message + "-" + excp.InnerException.StackTrace;
			}
			WriteLineIf(true, message);
			return message;
		}

		public static void ShowCriticalError(string Title, Exception err)
		{
			ShowException(err);
		}  

		public static void WriteMethodIf(bool condition)
		{
			// Condition - used for trace level filtering 

			Trace.WriteLineIf(condition, getPreambleMessage());
		}

		public static void WriteLineIf(bool condition, string line)
		{
			// Condition - used for trace level filtering 

			Trace.WriteLineIf(condition, getPreambleMessage() + " " + line);
		}

		public static void ShowListeners()
		{
			int Counter = 1;
			ExTrace.WriteLineIf(true, "----------------------");
			ExTrace.WriteLineIf(true, "TRACE LISTENERS:");
			foreach	( TraceListener tl in Trace.Listeners)
			{
				ExTrace.WriteLineIf(true, Counter++ + ". " + tl.Name);
			}
			ExTrace.WriteLineIf(true, "----------------------");
		}

		public static void ShowTraceLevel(ExTraceSwitch exts)
		{
			ExTrace.WriteLineIf(true, "(SWITCH LEVEL): " + exts.DisplayName + "=" + exts.Level);
		}

		#endregion Trace messages

		#region Helper

		private static string getPreambleMessage()	
		{    
			StringBuilder sb = new StringBuilder();

			// get the callers info

			StackTrace stack = new StackTrace();

			int i = 0;
			MethodBase mb;
			string ns;
			do
			{
				// Starts at frame 1 to skip this method, then keeps walking past System and
				// ExTrace frames so the prefix names the first outside caller.
				i++;
				mb = stack.GetFrame(i).GetMethod();
				ns = mb.ReflectedType.FullName;
				// ignore all system internal calls  
			} while (ns.StartsWith("System") || ns.EndsWith("ExTrace"));
																
			sb.Append("[");
			// Wall-clock time with four fractional digits, e.g. "9:05:03.1234"; the hour is not
			// zero-padded.
			sb.Append(DateTime.Now.ToString("H:mm:ss.ffff"));
			sb.Append(" ");
			if (m_ShowThreadId)
			{
				sb.Append("(T:0x");
				// AppDomain.GetCurrentThreadId is deprecated for managed code; it returns the current OS thread ID and can produce misleading results on platforms that use lightweight thread scheduling. 
				sb.Append(AppDomain.GetCurrentThreadId().ToString("x"));
				sb.Append(")");
			}
			if (m_ShowType)
			{
				sb.Append(ns);
				sb.Append(".");
			}

			// see if it is a constructor in which case display the type instead...  
			if (mb.Name.Equals(".ctor"))
			{
				// For a constructor the type name is printed in place of ".ctor", so with ShowType
				// on the type appears twice.
				sb.Append(ns + "" + " Constructor");
			}
			else
			{
				sb.Append(mb.Name);
			}

			// show the parameters
			sb.Append("(");

			if (m_ShowParameters)
			{
				ParameterInfo[] parms = mb.GetParameters();
				for (int t = 0; t<parms.Length; t++)
				{
					sb.Append(parms[t].ParameterType.Name);
					sb.Append(" ");  
					sb.Append(parms[t].Name);

					// Separator only between parameters, so the last one has no trailing comma.
					if (t != parms.Length-1)
						sb.Append(", ");
				}
			}
			sb.Append(")] ");
			return sb.ToString();
		}  

		#endregion Helper
	}

	public  class ExTraceSwitch : System.Diagnostics.Switch
	{
		// VIP:  when working with switches - always use the syntax below otherwise it will have no affect
		// [app.config] "switchName" value="1" - works 
		// [app.config] "switchName" value="Error"-doesn't work  
		public enum ExTraceSwitchLevel 
		{
			Off = 0,
			Error = 1,
			Warning = 2,
			Info = 3,
			Verbose = 4,
			SuperVerbose = 5
		}  

		public ExTraceSwitch(string displayName, string description)
			: base (displayName, description)
		{
		} 

		public ExTraceSwitchLevel Level
		{          
			// Level is a plain cast of the numeric setting, so a configured value outside 0..5
			// still casts and compares by its number.
			get {return (ExTraceSwitchLevel)this.SwitchSetting;}
			set {this.SwitchSetting = (int)value;} 
		}

		public bool TraceOff      { get{return (this.Level == ExTraceSwitchLevel.Off);}}
		/// <summary>
		/// Each level includes all lower ones, so Verbose also passes the Error, Warning and Info
		/// checks.
		/// </summary>
		public bool TraceError    { get{return (this.Level >= ExTraceSwitchLevel.Error);}}
		public bool TraceWarning  { get{return (this.Level >= ExTraceSwitchLevel.Warning);}}
		public bool TraceInfo     { get{return (this.Level >= ExTraceSwitchLevel.Info);}}
		public bool TraceVerbose  { get{return (this.Level >= ExTraceSwitchLevel.Verbose);}}
		public bool TraceSuperVerbose  { get{return (this.Level >= ExTraceSwitchLevel.SuperVerbose);}}
	}
}
