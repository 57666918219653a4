/*
 * Holds the audio clip and metadata for one node, and its NodeType decides how FullName labels it.
 * Songs read "Artist - Title", bands the artist alone and genres the genre; any other type gives
 * null. The constructor sets only the type, so every other field keeps its default until it is
 * assigned.
 */
using System;
using UnityEngine;

/// <summary>
/// Used for encapsulation of info about a certain song node
/// </summary>
public class SongData
{
    private NodeType _type;

    private AudioClip _songStream;
    private string _artist;
    private string _title;
    private string _album;
    private string _genre;
    private uint _year;
    private TimeSpan _duration;

    public SongData(NodeType type)
    {
        this._type = type;
    }   
    public AudioClip SongStream
    {
        get { return _songStream; }
        set { _songStream = value; }
    }   
    public NodeType Type
    {
        get { return _type; }
        set { _type = value; }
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

    public uint Year
    {
        get { return _year; }
        set { _year = value; }
    }

    public TimeSpan Duration
    {
        get { return _duration; }
        set { _duration = value; }
    }

    public string FullName()
    {
        if (_type == NodeType.Song)
        {
            return Artist + " - " + Title;
        }
        else if(_type == NodeType.Band)
        {
            return Artist;
        }
        else if(_type == NodeType.Genre)
        {
            return Genre;
        }
        return null;
    }

    public override string ToString()
    {
        // Year prints as a plain number and Duration in TimeSpan's default format, for example
        // 00:03:25 for 205 seconds.
        return "Song: artist->" + Artist + ";title->" + Title + ";album->" + Album + ";gernre->" + Genre + ";year->" + Year + ";length->" + Duration.ToString();
    }    
}
