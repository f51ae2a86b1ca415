// Stand-in for Amazon GameCircle's AGSGameDataMap (Whispersync data map): developer strings kept in memory.
using System.Collections.Generic;

public class AGSGameDataMap
{
	readonly Dictionary<string, AGSSyncableDeveloperString> strings = new Dictionary<string, AGSSyncableDeveloperString>();

	public AGSSyncableDeveloperString getDeveloperString(string name)
	{
		AGSSyncableDeveloperString value;
		if (!strings.TryGetValue(name, out value)) {
			value = new AGSSyncableDeveloperString();
			strings[name] = value;
		}
		return value;
	}

	public HashSet<string> getDeveloperStringKeys()
	{
		return new HashSet<string>(strings.Keys);
	}
}
