/*
 * Holds a product code's description, production subfolder and instance-name template, and fills
 * that template with a serial number.
 */
using System;

namespace AltaNix.SystemTester
{
	public class ProductCode
	{
		public string Code;
		public string Description;
		public string ProductionSubdir;
		public string ProductInstanceNameTemplate;

		public string ProductInstanceName(string serialNumber)
		{
			// Every "$SERNUM" is replaced, case-sensitively: "X-$SERNUM" with "0042" gives
			// "X-0042".
			return ProductInstanceNameTemplate.Replace("$SERNUM", serialNumber);
		}

		public ProductCode(string code, string description, string productionSubdir, string productInstanceNameTemplate)
		{
			Code = code;
			Description = description;
			ProductionSubdir = productionSubdir;
			ProductInstanceNameTemplate = productInstanceNameTemplate;
		}


	}
}
