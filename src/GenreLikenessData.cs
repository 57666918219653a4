/// <summary>
/// Used for classifying various songs in certain categories, and tracking the user likeness of certain genres
/// </summary>
public class GenreLikenessData
{
    string _genre;
    float _likenessCoeficient;
    int _noOfSongsPlayed;


    public GenreLikenessData(string genreName)
    {
        this._genre = genreName;
        // A new genre starts with one play and a neutral 0.5 likeness, so it is neither favoured
        // nor avoided.
        this._noOfSongsPlayed = Constants.DEFAULT_NUMBER_OF_SONGS_PLAYED;
        this._likenessCoeficient = Constants.DEFAULT_LIKENESS;
    }

    public string Genre
    {
        get { return _genre; }
        set { _genre = value; }
    }

    public float LikenessCoeficient
    {
        get { return _likenessCoeficient; }
        set { _likenessCoeficient = value; }
    }

    public int NoOfSongsPlayed
    {
        get { return _noOfSongsPlayed; }
        set { _noOfSongsPlayed = value; }
    }

    public override string ToString()
    {
        return (Genre + " " + NoOfSongsPlayed + " " + LikenessCoeficient);
    }
}
