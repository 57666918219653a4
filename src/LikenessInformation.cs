/*
 * Holds three lists (liked-genre songs, other-genre songs and liked genre names). The constructor
 * creates each one empty, so callers can add to or iterate them right away.
 */
using System.Collections.Generic;

/// <summary>
/// Used for custom comparer when selecting likely songs
/// </summary>
public class LikenessInformation
{
     List<SongData> _likedGenreSongs;
      List<SongData> _otherGenreSongs;
      List<string> _likedGenres;
     
     
    public LikenessInformation()
    {
        _likedGenreSongs = new List<SongData>();
        _otherGenreSongs = new List<SongData>();
        _likedGenres = new List<string>();
    }

    public List<SongData> LikedGenreSongs
    {
        get { return _likedGenreSongs; }
        set { _likedGenreSongs = value; }
    }

    public List<string> LikedGenres
    {
        get { return _likedGenres; }
        set { _likedGenres = value; }
    }


    public List<SongData> OtherGenreSongs
    {
        get { return _otherGenreSongs; }
        set { _otherGenreSongs = value; }
    }
}
