using UnityEngine;
using System;

/// <summary>
/// This class just provides a collection of common utility functions and constants that are used
/// in Evlenia. We therefore put it in one location to remove any ambiguity
/// </summary>
public class EvleniaDataUtils
{
    public static string[] abbreviatedMonths = new string[] {"Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec"};
    
    /// <summary>
    /// FacebookUser opens the Lanrenia screen. Any unlisted type maps to Unknown.
    /// </summary>
    public static HardCodedEvleniaData.DetailsScreenType EntityTypeToDetailsScreenType(HardCodedEvleniaData.EntityType entityType)
    {
        switch(entityType)
        {
            case HardCodedEvleniaData.EntityType.Movie:
                return HardCodedEvleniaData.DetailsScreenType.Movie;

            case HardCodedEvleniaData.EntityType.TV:
                return HardCodedEvleniaData.DetailsScreenType.TV;

            case HardCodedEvleniaData.EntityType.Participant:
                return HardCodedEvleniaData.DetailsScreenType.Participant;

            case HardCodedEvleniaData.EntityType.Lanrenia:
            case HardCodedEvleniaData.EntityType.FacebookUser:
                return HardCodedEvleniaData.DetailsScreenType.Lanrenia;

            case HardCodedEvleniaData.EntityType.Channel:
                return HardCodedEvleniaData.DetailsScreenType.Channel;
            
            default:
                return HardCodedEvleniaData.DetailsScreenType.Unknown;
        }
    }

    /// <summary>
    /// Casts an int with no range check. An undefined value falls to the default case and gives
    /// Unknown.
    /// </summary>
    public static HardCodedEvleniaData.DetailsScreenType EntityTypeToDetailsScreenType(int entityType)
    {
        return EntityTypeToDetailsScreenType((HardCodedEvleniaData.EntityType)entityType);
    }

    /// <summary>
    /// This is not the inverse of the mapping above. Only Movie, TV and Participant map back, and
    /// every other screen type gives Bookmark and is logged.
    /// </summary>
    public static HardCodedEvleniaData.EntityType DetailsScreenTypeToEntityType(HardCodedEvleniaData.DetailsScreenType detailsScreenType)
    {
        if (detailsScreenType == HardCodedEvleniaData.DetailsScreenType.Movie)
        {
            return HardCodedEvleniaData.EntityType.Movie;
        }
        else if(detailsScreenType == HardCodedEvleniaData.DetailsScreenType.TV)
        {
            return HardCodedEvleniaData.EntityType.TV;
        }
        else if(detailsScreenType == HardCodedEvleniaData.DetailsScreenType.Participant)
        {
            return HardCodedEvleniaData.EntityType.Participant;
        }
        else
        {
            EvleniaLogger.instance.Log("Cannot convert " + detailsScreenType + " to entity type.");
            return HardCodedEvleniaData.EntityType.Bookmark;
        }
    }

    public EvleniaDataUtils() { }

    
    /// <summary>
    /// Turns "2014-03-07T10:00:00" into "Mar 07, 2014". The day keeps its leading zero. A
    /// non-numeric month or one outside 1..12 throws.
    /// </summary>
    public static string MakePrettyMWDateTime(string dateTime)
    {
        dateTime = dateTime.Split('T')[0];
        string[] dates = dateTime.Split('-');
        if (dates.Length != 3)
            return string.Empty;

        string year = dates[0];
        int monthDigit = int.Parse(dates[1]) - 1;
        string month = abbreviatedMonths[monthDigit];
        string day = dates[2];

        return month + " " + day + ", " + year;
    }

    // We created the string by adding an Alpha (ff) and then brought the Hexidecimals togther, in the order R G B.
    // The "Int" value is a Hexidecimal based integer that represents RGBA color value represented in decimal.
    public static int ColorToHex(Color32 color)
    {
        // For example, r=16, g=32, b=48 gives "ff102030". Parsing that as Int32 overflows and
        // throws, because any value with ff in the top byte is above int.MaxValue.
        string hex = "ff" +
                     color.r.ToString("X2") +
                     color.g.ToString("X2")  +
                     color.b.ToString("X2")  ;
        return System.Int32.Parse(hex, System.Globalization.NumberStyles.HexNumber);
    }
    
    // User entities use their users uri
    public static string GetEntityUri(RotorData.EntityData entity)
    {
        // FB users have a different uri here
        if(entity.category.id == (int)HardCodedEvleniaData.EntityType.Lanrenia && entity.users_uri != null)
        {
            return entity.users_uri;
        }
        else
        {
            return entity.uri;
        }
    }	
}
