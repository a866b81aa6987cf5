/*
 * Serializable classes that mirror the server's JSON for lanrenia profile calls. Response wrappers
 * pair a Status with a data payload, which is a single Lanrenia, an array of them, privacy
 * settings or follow records. The smaller classes are flat records holding an id or uri plus one
 * or two values. Field names use the server's snake_case keys. Every class has an empty public
 * constructor, so instances can be created before their fields are filled.
 */
using System;

namespace LanreniaProfile
{

    /// <summary>
    /// Used to desearialize a call to retrieve the full bio of a lanrenia from the server.
    /// </summary>
    [Serializable]
    public class AboutLanrenia
    {
        /// <summary>
        /// The bio response wraps the member in data. Reading AboutLanreniaData before AboutReady
        /// throws, because the wrapper is still null.
        /// </summary>
        public Lanrenia data;

        /// <summary>
        /// A new instance leaves data null. It is filled only when a bio response is deserialized.
        /// </summary>
        public AboutLanrenia()
        {
        }
    }
    
    [Serializable]
    public class Lanrenia
    {
        /// <summary>
        /// Fully qualified url.
        /// </summary>
        public string picture;
        public string screen_name;
        public string gender;
        public string about_me;
        /// <summary>
        /// lanrenia vs channel
        /// </summary>
        public string type;
        public string users_uri;
        /// <summary>
        /// Jazz, Rock, Ambiant, etc.
        /// </summary>
        public string style;
        public string email;
        public string fb_id;
        public float similarity;
        /// <summary>
        /// After a bio arrives, the base model copies this value into isPublic, which also sets
        /// isPrivate to its inverse.
        /// </summary>
        public bool is_public;

        public Lanrenia()
        {
        }
    }
    [Serializable]
    public class LanreniaBio
    {
        public string id;
        public string about_me;

        public LanreniaBio()
        {
        }
    }
    [Serializable]
    public class LanreniaScreenName
    {
        public string id;
        public string screen_name;

        public LanreniaScreenName()
        {
        }
    }
    [Serializable]
    public class LanreniaPrivacyResponse
    {
        public Status status;
        public LanreniaPrivacy data;

        public LanreniaPrivacyResponse()
        {
        }
    }
    [Serializable]
    public class LanreniaPrivacy
    {
        public string id;
        public bool is_public;
        public LanreniaPrivacy()
        {
        }
    }

    [Serializable]
    public class LanreniaPassword
    {
        public string email;
        public string mode;
        /// <summary>
        /// The @ prefix lets the keyword new serve as the field name, giving the pair new and old.
        /// </summary>
        public string @new;
        public string old;
        public LanreniaPassword()
        {
        }
    }

    /// <summary>
    /// Follow and unfollow replies are both read as this type. A status.code of 200 raises the
    /// success event with the requested uri, and any other code raises the failure event. The data
    /// field is not read in either case.
    /// </summary>
    [Serializable]
    public class LanreniaResponse
    {
        public Status status;
        public Lanrenia data;

        public LanreniaResponse()
        {
        }
    }
    [Serializable]
    public class ChannelFollowResponse
    {
        public Status status;
        public Lanrenia[] data;

        public ChannelFollowResponse()
        {
        }
    }

    /// <summary>
    /// status is checked for 200 before OnSimilarLanrenia fires, and other codes raise
    /// OnSimilarLanreniaFailed.
    /// </summary>
    [Serializable]
    public class LanreniaSimilarData
    {
        public Status status;
        public Lanrenia[] data;

        public LanreniaSimilarData()
        {
        }
    }
    [Serializable]
    public class LanreniaAlertAck
    {
        public string alert_uri;
        public int alert_type;

        public LanreniaAlertAck()
        {
        }
    }
    /// <summary>
    /// This one type holds both the follower list and the following list. Unlike the
    /// similar-lanrenia reply, its status is not checked before the list is marked ready.
    /// </summary>
    [Serializable]
    public class LanreniaFollowData
    {
        public Status status;
        public FollowData[] data;

        public LanreniaFollowData()
        {
        }
    }

    [Serializable]
    public class FollowData
    {
        public string name;
        public string first_name;
        public string screen_name;
        public string picture;
        public string style;
        public string fb_id;
        public string about_me;
        public string type;
        /// <summary>
        /// IsCurrentlyFollowedBy compares this field to a uri with ordinal, case-sensitive
        /// equality, so "Me" and "me" do not match.
        /// </summary>
        public string users_uri;
        public bool is_public;
        public float similarity;

        public FollowData()
        {
        }
    }
    [Serializable]
    public class RegisterFollowLanrenia
    {
        public string follow_id;

        public RegisterFollowLanrenia()
        {
        }
    }

}
