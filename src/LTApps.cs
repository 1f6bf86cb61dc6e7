/*
 * Maps numeric app ids to named codes and back, and filters friend lists down to those who play
 * given apps. The name and id lookups wrap the standard Enum helpers and return Unknown or null
 * when a lookup fails. Every app-based friend filter turns its apps into ints and ends in the
 * List<int> overload. That overload keeps each matching friend once, then sorts the result with a
 * comparer that walks the app list in order, so earlier apps weigh more.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class LTApps {
    /// <summary>
    /// Each member's number is its app id. Members are not in numeric order, and Unknown (-1) is
    /// the fallback GetAppCode returns when a name does not parse.
    /// </summary>
    public enum AppCode {
        Poker = 1 ,
        Scramble = 8 ,
        Yoville = 45 ,
        Adventure_World = 88 ,
        Farmville = 63 ,
        FarmVille_2 = 118 ,
        Castleville = 223 ,
        ChefVille = 240 ,
        CityVille = 75 ,
        CityVille_Hometown = 100 ,
        CityVille_Holidaytown = 242 ,
        Vampires = 46 ,
        Street_Racing = 47 ,
        Words_with_Friends = 91 ,
        Words_with_Friends_Paid = 95 ,
        Mafia_Wars = 43 ,
        MW2 = 101 ,
        Mafia_Wars_Shakedown = 117 ,
        Coaster = 62 ,
        CoasterVille = 241 ,
        Words_With_Friends_HD = 107 ,
        Words_With_Friends_HD_Paid = 108 ,
        Scramble_With_Friends = 109 ,
        Scramble_With_Friends_Paid = 110 ,
        The_Ville = 90 ,
        Chess_with_Friends = 92 ,
        Chess_with_Friends_Paid = 96 ,
        Hanging_with_Friends = 93 ,
        Hanging_with_Friends_Paid = 97 ,
        CH_Cityville = 98 ,
        Bingo = 235 ,
        Mobile_Casino_Slots = 116 ,
        Mobile_Casino_Slots_HD = 5000021 ,
        Dream_Heights = 237 ,
        Zombie_Swipeout = 244 ,
        Dream_Pet_House = 238 ,
        Bubble_Safari = 243 ,
        Elite_Slots = 239 ,
        Hidden_Chronicles = 115 ,
        Hidden_Shadows = 5000379 ,
        Slingo = 114 ,
        PetsVille = 64 ,
        FishVille = 66 ,
        ForestVille = 119 ,
        Cafe_World = 61 ,
        FrontierVille = 67 ,
        Boom_Friends = 5000009 ,
        Boom_Friends_Paid = 5000010 ,
        Puppy_World = 5000007 ,
        Puppy_World_Paid = 5000008 ,
        Stars = 5000006 ,
        Matching_With_Friends = 5000004 ,
        Matching_With_Friends_Paid = 5000005 ,
        Draw_Something = 5000002 ,
        Draw_Something_Paid = 5000001 ,
        Dragon_Wars = 220 ,
        Dream_Zoo = 232 ,
        Montopia = 228 ,
        CityVille2 = 5000044 ,
        Mojitomo = 233 ,
        Mojitomo_Paid = 234 ,
        Gems_with_Friends = 5000014 ,
        Gems_with_Friends_Paid = 5000015 ,
        Treasure_Isle = 69 ,
        Guess_With_Friends_Free = 5000390 ,
        Guess_With_Friends_Paid = 5000389 ,
        Ruby_Blast = 254 ,
        Ruby_Blast_Paid = 5000590 ,
        Running_With_Friends = 5000036 ,
        Running_With_Friends_Paid = 5000037 ,
        Machitsuku = 82 ,
        Mobile_Sample_App = 5000048 ,
        Ninja_Kingdom = 5000972 ,
        Whats_the_Phrase = 5001130 ,
        Whats_the_Phrase_Paid = 5001131 ,
        drawsomethingtwo = 5001223 ,
        New_Scramble_With_Friends_Free = 5001638 ,
        New_Scramble_With_Friends_Paid = 5001836 ,
        Guild_of_Heroes = 57 ,
        Empires_And_Allies = 81 ,
        ekawaharapoker=5002474,
        War_of_the_Fallen=5001000,
        Unknown = -1 ,
        Test_E2E_ZT_20 = 5000961 ,
        FarmMobile = 5000401 ,
        farmville_two = 5000147 ,
        Party = 227 ,
        ExampleVilleJS = 1032 ,
        examplewithfriends = 5000413 ,
        Ninja_Boss = 5001958 ,
        one_word = 5002180 ,
        solstice_production = 5000599 ,
        production_auto_test = 5001555 ,
        Ayakashi = 263 ,
        Bubble_Reef = 5000630 ,
        Lucky_Games = 5002009,
        Hit_It_Rich = 5002366 ,
        slots = 5002308 ,
        The_New_Scramble_HD = 5001909 ,
        draw_something_two = 5001971 ,
        Puzzle_Charms = 5002020 ,

        //Language Translation Games
        Words_with_Friends_Localized_Free = 5002136,
        Words_with_Friends_Localized_Paid = 5002192,
        Words_with_Friends_Localized_HD_Free = 5002193,
        Words_with_Friends_Localized_HD_Paid = 5002194,
        Words_with_Friends_Localized_Android = 5002195,
        Hanging_with_Friends_HD_Free = 252,
        Hanging_with_Friends_HD_Paid = 253,

        //Kakao
        Ayakashi_for_Kakao = 5002163,

        castlevilleca = 5002661,
        castlemobile = 5000977,
        castlevillemobile = 5001734,
        farm_two_spovill = 5001201,

        richesofolympus = 5002520,

        BarnStormer = 5002607,

        mafia_wars_iii_dev = 5002666,

        economydemoapp = 5000211,
        economyserver = 5000210,
        ftt_dpowers = 5002555,
        ftt_eisler = 5002552,
        ftt_rrecuero = 5002554,
        ftt_tberry = 5002566,
        fttmobilereference = 5002530,
        game_services = 5002274,
        gdamronpoker = 5002460,
        matttesttwelve = 5002592,
        mobile_test_app_push_notifications = 5002601,
        testkora = 5002527,

        LT_plus_poker = 5001645,
    }

    /// <summary>
    /// The order here is the sort priority used by GetFriendsThatPlayVille: friends who play
    /// Farmville come ahead of those who only play later entries.
    /// </summary>
    public static AppCode[] villeApps = new AppCode[] {
        AppCode.Farmville, AppCode.FrontierVille, AppCode.CityVille, AppCode.FarmVille_2, AppCode.Castleville, AppCode.ChefVille, AppCode.CoasterVille
    };
    public static AppCode[] farmApps = new AppCode[] {
        AppCode.Farmville, AppCode.FarmVille_2
    };
    public static AppCode[] tier2Apps = new AppCode[] {
        AppCode.Poker, AppCode.Scramble, AppCode.Mafia_Wars, AppCode.Coaster, AppCode.Words_with_Friends, AppCode.Chess_with_Friends, AppCode.Hanging_with_Friends,
        AppCode.Words_with_Friends_Paid, AppCode.Chess_with_Friends_Paid, AppCode.Hanging_with_Friends_Paid,
        AppCode.Words_With_Friends_HD, AppCode.Words_With_Friends_HD_Paid, AppCode.Scramble_With_Friends, AppCode.Scramble_With_Friends_Paid,
        AppCode.Hidden_Chronicles, AppCode.Bubble_Safari, AppCode.Hanging_with_Friends_HD_Free, AppCode.Hanging_with_Friends_HD_Paid, 
        AppCode.Ruby_Blast, AppCode.Draw_Something_Paid, AppCode.Draw_Something, AppCode.Matching_With_Friends, AppCode.Matching_With_Friends_Paid,
        AppCode.Gems_with_Friends, AppCode.Gems_with_Friends_Paid, AppCode.Running_With_Friends, AppCode.Running_With_Friends_Paid, AppCode.Hidden_Shadows,
        AppCode.Ninja_Kingdom, AppCode.Whats_the_Phrase, AppCode.Whats_the_Phrase_Paid, AppCode.drawsomethingtwo, AppCode.New_Scramble_With_Friends_Free, AppCode.New_Scramble_With_Friends_Paid,
        AppCode.The_New_Scramble_HD, AppCode.draw_something_two, AppCode.Puzzle_Charms, AppCode.Words_with_Friends_Localized_Free, AppCode.Words_with_Friends_Localized_Paid, AppCode.Words_with_Friends_Localized_HD_Free,
        AppCode.Words_with_Friends_Localized_HD_Paid, AppCode.Words_with_Friends_Localized_Android, AppCode.slots, AppCode.Hit_It_Rich
    };
        
    /// <summary>
    /// The name must match a member exactly, including case. A null or unmatched name makes
    /// Enum.Parse throw, and the catch maps that to Unknown. Enum.Parse also accepts a numeric
    /// string, which is cast to AppCode as is.
    /// </summary>
    public static AppCode GetAppCode( string name ) {
        try {
            return (AppCode) Enum.Parse( typeof( AppCode ) , name );
        } catch {
            return AppCode.Unknown;
        }
    }

    /// <summary>
    /// Returns the member name for a defined id, so 45 gives "Yoville" and -1 gives "Unknown". An
    /// id with no member gives null.
    /// </summary>
    public static string GetAppName( int id ) {
        if( Enum.IsDefined( typeof( AppCode ) , id ) ) {
            string name = Enum.GetName( typeof( AppCode ) , (AppCode) id );
            return name;
        }
        return null;
    }

    /// <summary>
    /// int.Parse is not guarded, so a null or non-numeric id throws instead of returning null.
    /// </summary>
    public static string GetAppName( string id ) {
        return GetAppName( int.Parse( id ) );
    }

    public static string GetAppName( AppCode code ) {
        return GetAppName( (int) code );
    }

    /// <summary>
    /// Keeps, in input order, each friend whose AppsPlayed count is above zero; this overload does
    /// no sorting.
    /// </summary>
    public static List<Friend> GetFriendsThatPlay(IEnumerable<Friend> friendList) {
        List<Friend> appPlayers = new List<Friend>();
        foreach( Friend f in friendList ) {
            if( f.AppsPlayed() > 0 ) {
                appPlayers.Add( f );
            }
        }
        return appPlayers;
    }

    /// <summary>
    /// The break stops the inner loop at the first matching app, so a friend who plays several
    /// listed apps is added only once. An empty app list yields an empty result.
    /// </summary>
    public static List<Friend> GetFriendsThatPlay( List<int> apps , IEnumerable<Friend> friendList ) {
        List<Friend> appPlayers = new List<Friend>();
        foreach( Friend f in friendList ) {
            foreach( int app in apps ) {
                if( f.PlaysApp( app ) ) {
                    appPlayers.Add( f );
                    break;
                }
            }
        }

        // OrderBy is a stable sort, so friends the comparer rates as equal keep their input order.
        return appPlayers.OrderBy( f => f , new FriendsThatPlayComparer( apps ) ).ToList();
    }

    public static List<Friend> GetFriendsThatPlay( int[] apps , IEnumerable<Friend> friendList ) {
        // OfType<int> over an int array passes every element through; here it only serves to turn
        // the array into a List<int>.
        return GetFriendsThatPlay( apps.OfType<int>().ToList() , friendList );
    }

    /// <summary>
    /// Wraps one id in a list, so the sort has a single key and the result keeps the input order of
    /// the players.
    /// </summary>
    public static List<Friend> GetFriendsThatPlay( int app , IEnumerable<Friend> friendList ) {
        List<int> apps = new List<int> { app };
        return GetFriendsThatPlay( apps , friendList );
    }

    public static List<Friend> GetFriendsThatPlay( AppCode app , IEnumerable<Friend> friendList ) {
        return GetFriendsThatPlay( (int) app , friendList );
    }
    public static List<Friend> GetFriendsThatPlay( AppCode[] apps , IEnumerable<Friend> friendList ) {
        // Converts each code to its numeric id so the int[] overload can pass them on.
        return GetFriendsThatPlay( Array.ConvertAll( apps , value => (int) value ) , friendList );
    }

    public static List<Friend> GetFriendsThatPlayVille( IEnumerable<Friend> friendList ) {
        return GetFriendsThatPlay( villeApps , friendList );
    }

    /// <summary>
    /// Ranks two friends by the first listed app that exactly one of them plays; the player of that
    /// app sorts first.
    /// </summary>
    private class FriendsThatPlayComparer : IComparer<Friend> {
        /// <summary>
        /// Holds the caller's list itself rather than a copy, so the order used is the one passed
        /// in.
        /// </summary>
        private List<int> appOrder;
        public FriendsThatPlayComparer( List<int> apps ) {
            appOrder = apps;
        }
        #region IComparer<Friend> Members
        /// <summary>
        /// Example with apps [63, 118], where A plays only 118 and B plays only 63. At 63, f1a is 0
        /// and f2a is 1, so Compare(A, B) returns 1 and B sorts before A. If the two agree on every
        /// listed app, the result is 0.
        /// </summary>
        public int Compare( Friend f1 , Friend f2 ) {
            int f1a = 0;
            int f2a = 0;
            foreach( var a in appOrder ) {
                f1a = f1.PlaysApp( a ) ? 1 : 0;
                f2a = f2.PlaysApp( a ) ? 1 : 0;
                if( f1a != f2a ) {
                    return f2a - f1a;
                }
            }
            return 0;
        }
        #endregion
    }
}
