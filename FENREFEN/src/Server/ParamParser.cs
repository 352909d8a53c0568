/*
 * Reads query-string parameters into typed out variables through chained Require and Optional
 * calls. Each missing or malformed value adds a message to Errors instead of throwing. Each
 * overload first fetches the raw string, then converts it with one of the To* helpers, which
 * record an error on failure. After the chain, the caller checks HasErrors or calls ThrowIfErrors,
 * which raises a ParamParserException carrying every message and a 400 status.
 */
using Nancy;
using TalviRen;
using System;
using System.Collections.Generic;

namespace FENREFEN.Server
{
	public class ParamParserException : Exception
	{
		public ParamParserException(string errorText) : base(errorText)
		{
		}

		/// <summary>
		/// Always BadRequest, whatever the messages say.
		/// </summary>
		public HttpStatusCode StatusCode { get => HttpStatusCode.BadRequest; }
	}

	public class ParamParser
	{
		private Request _request;
		public List<string> Errors = new List<string>();
		public bool HasErrors { get => Errors.Count != 0; }

		public ParamParser(NancyModule module)
		{
			_request = module.Request;
		}

		/// <summary>
		/// Looks only in the query string. A parameter counts as missing when Nancy reports no
		/// value for it. The error is added only when errorIfMissing is set, so the Optional
		/// overloads stay silent about absent parameters.
		/// </summary>
		private bool GetString(string name, out string value, bool errorIfMissing)
		{
			value = null;
			DynamicDictionaryValue dynVal = _request.Query[name];
			if (!dynVal.HasValue)
			{
				if (errorIfMissing)
				{
					Errors.Add($"Missing required parameter '{name}'");
				}
				return false;
			}
			value = dynVal.ToString();
			return true;
		}

		private bool ToInt(string name, string strValue, out int intValue)
		{
			if (!int.TryParse(strValue, out intValue))
			{
				Errors.Add($"Value of parameter '{name}' must be an integer");
				return false;
			}
			return true;
		}

		private bool ToDouble(string name, string strValue, out double dblValue)
		{
			if (!StringUtil.TryParseDoubleStrict(strValue, out dblValue))
			{
				Errors.Add($"Value of parameter '{name}' must be a number");
				return false;
			}
			return true;
		}

		private bool ToBool(string name, string strValue, out bool boolValue)
		{
			// The match is exact and case-sensitive, so "True", "1" or "yes" are rejected with an
			// error and yield false.
			if (strValue == "true")
			{
				boolValue = true;
				return true;
			}
			else if (strValue == "false")
			{
				boolValue = false;
				return true;
			}
			else
			{
				Errors.Add($"Value of parameter '{name}' should be 'true' or 'false'");
				boolValue = false;
				return false;
			}
		}

		private bool ToDateTime(string name, string strValue, out DateTime dateTimeValue)
		{
			if (!DateTime.TryParse(strValue, out dateTimeValue))
			{
				Errors.Add($"Value of parameter '{name}' must be a timestamp of the form 'YYYY-MM-DD hh:mm:ss.fffffff'");
				return false;
			}
			return true;
		}

		public ParamParser Require(string name, out string value)
		{
			GetString(name, out value, true);
			return this;
		}

		/// <summary>
		/// The value stays 0 when the parameter is missing. When it is present but not an integer,
		/// TryParse also leaves 0 and an error is recorded.
		/// </summary>
		public ParamParser Require(string name, out int value)
		{
			value = 0;
			if (GetString(name, out string strValue, true))
			{
				ToInt(name, strValue, out value);
			}
			return this;
		}

		public ParamParser Require(string name, out double value)
		{
			value = 0;
			if (GetString(name, out string strValue, true))
			{
				ToDouble(name, strValue, out value);
			}
			return this;
		}

		public ParamParser Require(string name, out DateTime value)
		{
			value = DateTime.MinValue;
			if (GetString(name, out string strValue, true))
			{
				ToDateTime(name, strValue, out value);
			}
			return this;
		}

		public ParamParser Require(string name, out bool value)
		{
			value = false;
			if (GetString(name, out string strValue, true))
			{
				ToBool(name, strValue, out value);
			}
			return this;
		}

		public ParamParser Optional(string name, out string value, string defaultValue = null)
		{
			if (!GetString(name, out value, false))
			{
				value = defaultValue;
			}
			return this;
		}

		/// <summary>
		/// A missing parameter takes the default silently. A present one that fails to parse
		/// records an error and does not fall back to the default, e.g. count=abc gives an error
		/// and 0 rather than defaultValue.
		/// </summary>
		public ParamParser Optional(string name, out int value, int defaultValue)
		{
			if (GetString(name, out string strValue, false))
			{
				ToInt(name, strValue, out value);
			}
			else
			{
				value = defaultValue;
			}
			return this;
		}

		public ParamParser Optional(string name, out double value, double defaultValue)
		{
			if (GetString(name, out string strValue, false))
			{
				ToDouble(name, strValue, out value);
			}
			else
			{
				value = defaultValue;
			}
			return this;
		}

		public ParamParser Optional(string name, out bool value, bool defaultValue)
		{
			if (GetString(name, out string strValue, false))
			{
				ToBool(name, strValue, out value);
			}
			else
			{
				value = defaultValue;
			}
			return this;
		}

		public ParamParser Optional(string name, out int? value)
		{
			if (GetString(name, out string strValue, false))
			{
				ToInt(name, strValue, out int intValue);
				value = intValue;
			}
			else
			{
				value = null;
			}
			return this;
		}

		/// <summary>
		/// Stays null both when the parameter is absent and when it is unparsable; only the
		/// unparsable case adds an error.
		/// </summary>
		public ParamParser Optional(string name, out double? value)
		{
			value = null;
			if (GetString(name, out string strValue, false))
			{
				if (ToDouble(name, strValue, out double dblValue))
				{
					value = dblValue;
				}
			}
			return this;
		}

		public ParamParser Optional(string name, out DateTime? value)
		{
			value = null;
			if (GetString(name, out string strValue, false))
			{
				if (ToDateTime(name, strValue, out DateTime dateTimeValue))
				{
					value = dateTimeValue;
				}
			}
			return this;
		}

		/// <summary>
		/// Joins the messages with newlines, so two bad parameters give a two-line exception
		/// message. Does nothing when the list is empty.
		/// </summary>
		public void ThrowIfErrors()
		{
			if (Errors.Count > 0)
			{
				string allErrors = string.Join("\n", Errors);
				throw new ParamParserException(allErrors);
			}
		}
	}
}
