

/// <summary>
/// Holds a string constant for an event identifier, named for a test event.
/// </summary>
public static class GPGSIds
{
	public const string event_testevent = "<GPGS_TEST_EVENT_ID>";
}
