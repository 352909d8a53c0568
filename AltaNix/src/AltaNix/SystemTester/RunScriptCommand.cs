/*
 * Script command that logs and then runs a stored C# delegate synchronously in Begin. Step returns
 * false every time it is called.
 */
using System;

namespace AltaNix.SystemTester
{
	class RunScriptCommand : ScriptCommand
	{
		public RunScriptCommand(int scriptLineNumber, string scriptLineText, Action action) : base(scriptLineNumber, scriptLineText)
		{
			ScriptAction = action;
		}

		public Action ScriptAction
		{
			get; private set;
		}

		public override void Begin(SystemTester env)
		{
			env.LogInfo("Executing C# script");
			ScriptAction();			
		}

		public override bool Step(SystemTester env)
		{
			return false;
		}
	}
}
