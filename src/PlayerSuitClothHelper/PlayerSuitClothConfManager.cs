/*
 * Loads every clothing option from an XML text asset into a list. It answers static queries by
 * kind, gender and id through the single instance set in Start. It also keeps one suit string per
 * gender, made of five '|' separated config ids, and fills each with a fixed default when it is
 * read while empty. The nested serializable classes hold one parsed option and the inspector
 * entries that PlayerSuitCloth uses to map options onto model parts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SVGame;

namespace PlayerSuitClothHelper
{
    public class PlayerSuitClothConfManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Start; every static query reads it, so calling one before this component starts
        /// throws NullReferenceException.
        /// </summary>
        public static PlayerSuitClothConfManager instance;
        public List<PlyerSuitClothConf> playerClothList = new List<PlyerSuitClothConf>();
        /// <summary>
        /// The subset of playerClothList whose usable attribute is 1.
        /// </summary>
        public List<PlyerSuitClothConf> playerClothListUsable = new List<PlyerSuitClothConf>();

        private static string currentFemaleSuit;
        private static string currentMaleSuit;

        private static Gender curGender = Gender.Female;
        public static Gender CurGender
        {
            get
            {
                return curGender;
            }
            set
            {
                curGender = value;
            }
        }
        /// <summary>
        /// Chooses by this class's own CurGender, which starts as Female.
        /// </summary>
        public static string CurrentSuit
        {
            get
            {
                if ( CurGender == Gender.Female )
                {
                    return CurrentFemaleSuit;
                }

                return CurrentMaleSuit;
            }
        }

        public static string CurrentFemaleSuit
        {
            get
            {
                // A null or empty suit is replaced by the fixed default on read, so the getter
                // never returns empty; assigning empty brings the default back on the next read.
                if(string.IsNullOrEmpty(currentFemaleSuit))
                {
                    ProtoSetting confSetting = SVProtoDatabase.GetDataByTypeAndId<ProtoSetting>("defaultFemalePlayerSuitConf");
                    currentFemaleSuit = "3001|5001|7001|9003|11002";
                }
                return currentFemaleSuit;
            }
            set
            {
                currentFemaleSuit = value;
            }
        }

        public static string CurrentMaleSuit
        {
            get
            {
                if(string.IsNullOrEmpty(currentMaleSuit))
                {
                    ProtoSetting confSetting = SVProtoDatabase.GetDataByTypeAndId<ProtoSetting>("defaultMalePlayerSuitConf");
                    currentMaleSuit = "2001|4001|6001|8003|10002";
                }
                return currentMaleSuit;
            }
            set
            {
                currentMaleSuit = value;
            }
        }
        public TextAsset playerClothData;

        void Start()
        {
            instance = this;

            XMLParser parser = new XMLParser();
            XMLNode playerConfNodes= parser.Parse(playerClothData.text);

            // Each node at this path becomes one config, kept in file order in both lists.
            XMLNodeList playerConfList = playerConfNodes.GetNodeList("PlayerSuitCloths>0>PlayerSuitCloth");
            for (int i = 0; i < playerConfList.Count; i++)
            {
                XMLNode tmpNode = playerConfList[i] as XMLNode;
                PlyerSuitClothConf conf = PlyerSuitClothConf.Load(tmpNode);
                playerClothList.Add(conf);

                if (conf.usable)
                {
                    playerClothListUsable.Add(conf);
                }
            }
        }
        private void OnSuitClothChange(string Suit)
        {
            if (curGender == Gender.Female)
            {
                CurrentFemaleSuit = Suit;
            }
            else
            {
                CurrentMaleSuit = Suit;
            }
        }


        /// <summary>
        /// FindAll returns a new list in load order, empty when nothing matches.
        /// </summary>
        public static List<PlyerSuitClothConf> GetConfByType(PlyerClothConfEnum typeEnum,Gender gender)
        {
            return instance.playerClothList.FindAll(v => { return v.kind == typeEnum && v.gender==gender; });
        }
        public static List<PlyerSuitClothConf> GetConfUsbaleByType(PlyerClothConfEnum typeEnum, Gender gender)
        {
            return instance.playerClothListUsable.FindAll(v => { return v.kind == typeEnum && v.gender == gender; });
        }

        public static List<PlyerSuitClothConf> GetConfByType(PlyerClothConfEnum typeEnum)
        {
            return instance.playerClothList.FindAll(v => { return v.kind == typeEnum; });
        }

        /// <summary>
        /// Returns the first config with that id, or null when none exists.
        /// </summary>
        public static PlyerSuitClothConf GetConfById(int id)
        {
            return instance.playerClothList.Find(v => { return v.id == id; });
        }
    }

    [Serializable]
    public sealed class PlyerSuitClothConf
    {
        public int id;
        public int index;
        public string desc = "头发";
        public Gender gender = Gender.Female;
        public PlyerClothConfEnum kind = PlyerClothConfEnum.Hair;
        /// <summary>
        /// Text index into the matching PlayerSuitCloth list, parsed there with Convert.ToInt32.
        /// </summary>
        public string numInPrefab = "0";
        /// <summary>
        /// Four '|' separated floats, read by the hair color and skin options.
        /// </summary>
        public string shaderParam = string.Empty;
        public string iconName = string.Empty;
        public int hairIdOfdecoration;
        public bool usable;

        public static PlyerSuitClothConf Load(XMLNode node)
        {
            PlyerSuitClothConf ret = new PlyerSuitClothConf();
            ret.id = Convert.ToInt32(node.GetValue("@id"));
            ret.index = Convert.ToInt32(node.GetValue("@index"));
            ret.desc = node.GetValue("@desc");
            // Gender and kind are stored as the enum values with these numbers.
            ret.gender = (Gender)Convert.ToInt32(node.GetValue("@gender"));
            ret.kind = (PlyerClothConfEnum)Convert.ToInt32(node.GetValue("@kind"));
            ret.numInPrefab = node.GetValue("@numInPrefab");
            ret.shaderParam = node.GetValue("@shaderParam");
            ret.iconName = node.GetValue("@iconName");
            ret.hairIdOfdecoration = Convert.ToInt32(node.GetValue("@hairIdOfdecoration"));
            // usable is true only when the attribute's number is exactly 1.
            ret.usable = Convert.ToInt32(node.GetValue("@usable")).Equals(1);

            return ret;
        }
    }
    
    [Serializable]
    public sealed class Hair
    {
        public int id;
        public Transform hairPart;
    }

    [Serializable]
    public sealed class HairJewelry
    {
        public int id;
        public int hairId;
        public Transform HairJewelryPart;
    }

    [Serializable]
    public sealed class Face
    {
        public int id;
        public Texture faceParTex;
    }

    [Serializable]
    public sealed class Cloth
    {
        public int id;
        public Transform clothPart;
    }

    [Serializable]
    public sealed class Shoe
    {
        public int id;
        public Transform shoePart;
    }
}
