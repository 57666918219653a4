/// <summary>
/// Used for download of album artworks
/// </summary>
public class SongTags
{       
    /// <summary>
    /// Every tag, Year and Duration included, is kept as text here, whereas SongData stores the
    /// year as a uint and the duration as a TimeSpan, so copying values between the two needs
    /// parsing or formatting.
    /// </summary>
    string _name;
    string _artist;
    string _title;
    string _album;
    string _genre;
    string _year;
    string _duration;

    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    public string Artist
    {
        get { return _artist; }
        set { _artist = value; }
    }

    public string Title
    {
        get { return _title; }
        set { _title = value; }
    }

    public string Album
    {
        get { return _album; }
        set { _album = value; }
    }

    public string Genre
    {
        get { return _genre; }
        set { _genre = value; }
    }

    public string Year
    {
        get { return _year; }
        set { _year = value; }
    }

    public string Duration
    {
        get { return _duration; }
        set { _duration = value; }
    }
}
