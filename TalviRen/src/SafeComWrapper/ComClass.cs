using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace TalviRen.SafeComWrapper
{
	/// <summary>
	/// Names the COM class (ProgID) that ComClass&lt;T&gt;.Create makes for interface T.
	/// </summary>
	[AttributeUsage(AttributeTargets.Interface)]
	public class ComProgIdAttribute : Attribute
	{
		public ComProgIdAttribute(string progId) { ProgId = progId; }
		public string ProgId { get; }
	}

	/// <summary>
	/// Names the event sink and the COM source interface (IID) of an events interface.
	/// </summary>
	[AttributeUsage(AttributeTargets.Interface)]
	public class ComEventsAttribute : Attribute
	{
		public ComEventsAttribute(Type sinkType, string sourceInterfaceId)
		{
			SinkType = sinkType;
			SourceInterfaceId = new Guid(sourceInterfaceId);
		}
		public Type SinkType { get; }
		public Guid SourceInterfaceId { get; }
	}

	/// <summary>
	/// Makes the COM object named by T's ComProgId and hands back a T whose properties and methods
	/// are forwarded to it by late binding (IDispatch), so no interop assembly is needed; Dispose
	/// releases the object. COM exists on Windows only: elsewhere Create throws.
	/// </summary>
	public static class ComClass<T> where T : class
	{
		public static T Create()
		{
			var attr = (ComProgIdAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(ComProgIdAttribute));
			if (attr == null)
				throw new ArgumentException(typeof(T).Name + " has no ComProgId");
			return Create(attr.ProgId);
		}

		public static T Create(string progId)
		{
			Type type = Platform.IsWindows ? Type.GetTypeFromProgID(progId) : null;
			if (type == null)
				throw new COMException("COM class not registered: " + progId);
			return (T)new LateBoundProxy(typeof(T), Activator.CreateInstance(type)).GetTransparentProxy();
		}

		private class LateBoundProxy : RealProxy
		{
			private object _com;

			public LateBoundProxy(Type type, object com) : base(type) { _com = com; }

			public override IMessage Invoke(IMessage msg)
			{
				var call = (IMethodCallMessage)msg;
				string name = call.MethodName;
				try
				{
					object result;
					if (name == "Dispose" && call.ArgCount == 0)
					{
						if (_com != null) Marshal.ReleaseComObject(_com);
						_com = null;
						result = null;
					}
					else if (name.StartsWith("add_") || name.StartsWith("remove_"))
						throw new NotSupportedException("COM events are not forwarded by " + typeof(T).Name);
					else if (name.StartsWith("get_"))
						result = _com.GetType().InvokeMember(name.Substring(4), BindingFlags.GetProperty, null, _com, call.Args);
					else if (name.StartsWith("set_"))
						result = _com.GetType().InvokeMember(name.Substring(4), BindingFlags.SetProperty, null, _com, call.Args);
					else
						result = _com.GetType().InvokeMember(name, BindingFlags.InvokeMethod, null, _com, call.Args);
					return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
				}
				catch (TargetInvocationException ex)
				{
					return new ReturnMessage(ex.InnerException, call);
				}
				catch (Exception ex)
				{
					return new ReturnMessage(ex, call);
				}
			}
		}
	}
}
