/// <summary>
/// Music tracks, loaded from Resources "Music/" + name; STREET opens a run and is followed by Level.
/// </summary>
public enum MusicTrack
{
	Menu, STREET, Level,
}
