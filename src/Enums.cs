/// <summary>
/// Kinds of node and view: a song, a genre or a band.
/// </summary>
public enum NodeType {
	Song,
	Genre,
	Band
}

public enum ViewType {
	Songs,
	Genres,
	Bands
}
