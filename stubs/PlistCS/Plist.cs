// Stand-in for PlistCS.Plist (the PlistCS reader): parses with the plist-cil package and hands back plain .NET values.
using System;
using System.Collections.Generic;
using System.Text;
using Claunia.PropertyList;

namespace PlistCS
{
	public static class Plist
	{
		public static object readPlist(byte[] data)
		{
			return Convert(PropertyListParser.Parse(data));
		}

		public static object readPlistSource(string source)
		{
			return readPlist(Encoding.UTF8.GetBytes(source));
		}

		// dict → Dictionary<string,object>, array → List<object>, integer → int, real → double,
		// string → string, true/false → bool, date → DateTime, data → byte[]
		static object Convert(NSObject node)
		{
			if (node is NSDictionary dict) {
				Dictionary<string, object> result = new Dictionary<string, object>();
				foreach (KeyValuePair<string, NSObject> pair in dict)
					result[pair.Key] = Convert(pair.Value);
				return result;
			}
			if (node is NSArray array) {
				List<object> result = new List<object>();
				foreach (NSObject item in array)
					result.Add(Convert(item));
				return result;
			}
			if (node is NSSet set) {
				List<object> result = new List<object>();
				foreach (NSObject item in set)
					result.Add(Convert(item));
				return result;
			}
			if (node is NSNumber number) {
				if (number.isBoolean()) return number.ToBool();
				if (number.isInteger()) {
					long value = number.ToLong();
					if (value >= int.MinValue && value <= int.MaxValue) return (int)value;
					return value;
				}
				return number.ToDouble();
			}
			if (node is NSString text) return text.Content;
			if (node is NSDate date) return date.Date;
			if (node is NSData bytes) return bytes.Bytes;
			return node == null ? null : node.ToString();
		}
	}
}
