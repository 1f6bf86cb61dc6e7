/*
 * Request sent from the game server to the family server to create a family. It has two encodings.
 * One is a '|'-separated text form, produced by ToString and read by Parse. The other is a binary
 * form written by Serialize, which carries only the family name, own name, face, vip and level.
 * Deserialize reads nothing.
 */
using LTNet;
using System;

namespace RalmeBex
{
    //请求创建家族, 游戏服->家族服
    public class FamilyCreationRequestMsg : IData
    {
        public string familyName;

        public string selfName;

        public ulong selfId;

        public int selfFace;

        public int selfVip;

        public int selfLevel;

        public int selfProsperity;

        public int selfFamilyMemberClass;

        //序列化字段分割符
        private const string SPLIT_CH = "|";

        /// <summary>
        /// return {selfId}|{selfName}|{selfFace}|{selfVip}|{selfLevel}|{selfProsperity}|{selfFamilyMemberClass}||{familyName}
        /// </summary>
        /// <returns></returns>
        public new string ToString()
        {
            // Example: selfId 42, selfName "A", face 1, vip 0, level 5, prosperity 0, class 0 and
            // familyName "F" give "42|A|1|0|5|0|0||F". The doubled separator leaves an empty
            // eighth field.
            return selfId + SPLIT_CH + selfName + SPLIT_CH + selfFace + SPLIT_CH + selfVip + SPLIT_CH + selfLevel + SPLIT_CH + selfProsperity + SPLIT_CH + selfFamilyMemberClass + SPLIT_CH + SPLIT_CH + familyName;
        }

        /// <summary>
        /// 请求字符串文本反序列化
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        static public FamilyCreationRequestMsg Parse(string str)
        {
            FamilyCreationRequestMsg msg = new FamilyCreationRequestMsg();

            // A name containing '|' shifts every later field. Fewer than nine fields makes the
            // indexing below throw IndexOutOfRangeException.
            string[] strs = str.Split(SPLIT_CH.ToCharArray());

            int i = 0;
            // Any numeric field that fails to parse makes Parse return null instead of a partial
            // message.
            if (!UInt64.TryParse(strs[i++], out msg.selfId))
                return null;
            msg.selfName = strs[i++];
            if (!Int32.TryParse(strs[i++], out msg.selfFace))
                return null;
            if (!Int32.TryParse(strs[i++], out msg.selfVip))
                return null;
            if (!Int32.TryParse(strs[i++], out msg.selfLevel))
                return null;
            if (!Int32.TryParse(strs[i++], out msg.selfProsperity))
                return null;
            if (!Int32.TryParse(strs[i++], out msg.selfFamilyMemberClass))
                return null;
            // Skips the empty field between the two adjacent separators.
            i++;
            msg.familyName = strs[i++];
            return msg;
        }

        public void Serialize(DataStream writer)
        {
            writer.WriteString16(this.familyName);
            writer.WriteString16(this.selfName);
            writer.WriteInt32(this.selfFace);
            // Convert.ToByte throws OverflowException for a vip outside 0 to 255, and
            // Convert.ToInt16 does the same for a level outside the Int16 range.
            writer.WriteByte(Convert.ToByte(this.selfVip));
            writer.WriteInt16(Convert.ToInt16(this.selfLevel));
        }

        public void Deserialize(DataStream reader)
        {

        }
    }
}
