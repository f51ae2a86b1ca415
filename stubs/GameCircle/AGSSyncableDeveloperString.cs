// Stand-in for Amazon GameCircle's AGSSyncableDeveloperString (Whispersync value): a local value; the cloud never differs.
public class AGSSyncableDeveloperString
{
	string value;
	string cloudValue;
	bool conflict;

	public string getValue() { return value; }
	public void setValue(string newValue) { value = newValue; }
	public string getCloudValue() { return cloudValue; }
	public bool inConflict() { return conflict; }
	public void markAsResolved() { conflict = false; cloudValue = value; }
}
