/*
 * Converts an expression's rpnStream token array to and from single-line text. There are two text
 * forms: the outer form "<a,b>", made by ToString and read by Override(string), and the inner form
 * "(a|b)", made by ToStringInner, whose body without parentheses is read by OverrideInner. In both
 * forms, commas inside tokens are written as "@" and comparison signs as words, so the separators
 * stay unambiguous. The static create helpers build an instance from either a ProtoExpression or a
 * string.
 */
using UnityEngine;
using System;
using proto_helpers;

	public class ProtoExpressionOverride : ProtoOverride
	{
		/// <summary>
		/// Stays null until set, and parsing an empty string leaves it null.
		/// </summary>
		public string[] rpnStream;

        #region public static function

        public static ProtoExpressionOverride create(ProtoExpression pe)
        {
            ProtoExpressionOverride proEx = new ProtoExpressionOverride();
            // Shares the proto's array instead of copying it, so changes to the tokens affect both
            // objects.
            proEx.rpnStream = pe.rpnStream;
            return proEx;
        }

        public static ProtoExpressionOverride create(string str)
        {
            ProtoExpressionOverride proEx = new ProtoExpressionOverride();
            proEx.Override(str);
            return proEx;
        }

        public static ProtoExpressionOverride createInner(string str)
        {
            ProtoExpressionOverride proEx = new ProtoExpressionOverride();
            proEx.OverrideInner(str);
            return proEx;
        }

        #endregion


		public override void Override()
		{
		}

        public override void Override(string str)
        {
            // str must not be null. An empty string leaves rpnStream unchanged.
            if (str != string.Empty)
            {

                if (str.Contains(","))
                {
                    // A question mark in the text stands for an apostrophe; ToString maps them the
                    // other way.
                    str = str.Replace("?", "'");

                    // The split happens before "@" is turned back into ",", so commas escaped as
                    // "@" stay inside a token. For example, "<a@b,c>" splits into "<a@b" and "c>",
                    // becomes "<a,b" and "c>", and then loses its wrapping characters to give
                    // {"a,b", "c"}.
                    string[] splitArray = str.Split(new char[1] { ',' });

                    rpnStream = new string[splitArray.Length];

                    for (int i = 0; i < splitArray.Length; i++)
                    {
                        splitArray[i] = splitArray[i].Replace("@", ",");
                        splitArray[i] = splitArray[i].Replace("Large", ">");
                        splitArray[i] = splitArray[i].Replace("Little", "<");
                        splitArray[i] = splitArray[i].Replace("Llarge", ">=");
                        splitArray[i] = splitArray[i].Replace("Llittle", "<=");


                        // The first token loses its leading character and the last token its
                        // trailing one, which removes the wrapping brackets. Middle tokens are
                        // kept whole.
                        if (i == 0)
                        {
                            rpnStream[i] = splitArray[i].Substring(1);
                        }
                        else if (i <= splitArray.Length - 2)
                        {
                            rpnStream[i] = splitArray[i];
                        }
                        else if (i == splitArray.Length - 1)
                        {
                            rpnStream[i] = splitArray[i].Substring(0, splitArray[i].Length - 1);
                        }
                    }
                }
                else
                {
                    str = str.Replace("@", ",");
                    str = str.Replace("Large", ">");
                    str = str.Replace("Little", "<");
                    str = str.Replace("Llarge", ">=");
                    str = str.Replace("Llittle", "<=");
                    // A single token must be at least two characters long, because both wrapping
                    // characters are removed: "<x>" gives "x".
                    str = str.Substring(1, str.Length - 2);
                    rpnStream = new string[1] { str };
                }
            }
        }

        /// <summary>
        /// Parses the inner form, which callers pass without its parentheses. Tokens are split on
        /// "|" instead of ",".
        /// </summary>
        public void OverrideInner(string str)
        {
            if (str != string.Empty)
            {
                if (str.Contains("|"))
                {
                    str = str.Replace("?", "'");

                    // Text that begins with T_ or ST_ is prefixed so it begins with QST_ in either
                    // case. This happens only when the text holds more than one token.
                    if (str.StartsWith("T_"))
                    {
                        str = "QS" + str;
                    }

                    if (str.StartsWith("ST_"))
                    {
                        str = "Q" + str;
                    }
                    string[] splitArray = str.Split(new char[1] { '|' });

                    rpnStream = new string[splitArray.Length];

                    for (int i = 0; i < splitArray.Length; i++)
                    {
                        splitArray[i] = splitArray[i].Replace("@", ",");
                        splitArray[i] = splitArray[i].Replace("Large", ">");
                        splitArray[i] = splitArray[i].Replace("Little", "<");
                        splitArray[i] = splitArray[i].Replace("Llarge", ">=");
                        splitArray[i] = splitArray[i].Replace("Llittle", "<=");

                        rpnStream[i] = splitArray[i];
                    }

                }
                else
                {
                    str = str.Replace("@", ",");
                    str = str.Replace("Large", ">");
                    str = str.Replace("Little", "<");
                    str = str.Replace("Llarge", ">=");
                    str = str.Replace("Llittle", "<=");
                    rpnStream = new string[1] { str };
                }
            }
        }

        public override string ToString()
        {
            string result = string.Empty;
            // A null rpnStream gives an empty string. Otherwise the tokens are joined with ","
            // inside "<" and ">", so {"a,b", "c"} gives "<a@b,c>".
            if (rpnStream != null)
            {
                result = "<";

                int i = 0;

                // The loop stops one short, so the last token is appended without a trailing
                // separator. rpnStream must therefore hold at least one token.
                for (; i < rpnStream.Length - 1; i++)
                {
                    string str = rpnStream[i].Replace(",", "@");
                    str = str.Replace(">", "Large");
                    str = str.Replace("<", "Little"); ;
                    str = str.Replace(">=", "Llarge"); ;
                    str = str.Replace("<=", "Llittle");
                    result = result + str + ",";


                }

                string strend = rpnStream[i].Replace(",", "@");
                strend = strend.Replace(">", "Large");
                strend = strend.Replace("<", "Little");
                strend = strend.Replace(">=", "Llarge");
                strend = strend.Replace("<=", "Llittle");
                result += strend;
                result += ">";
                result = result.Replace("'", "?");
            }
            return result;
        }


        /// <summary>
        /// Writes the inner form: the tokens joined with "|" inside parentheses, so {"x", "y"}
        /// gives "(x|y)" and a null stream gives "()". Apostrophes are left as they are here.
        /// </summary>
        public string ToStringInner()
        {
            string result = "(";

             if (rpnStream != null)
             {
                int i = 0;

                for (; i < rpnStream.Length - 1; i++)
                {
                    string str = rpnStream[i].Replace(",", "@");
                    str = str.Replace(">", "Large");
                    str = str.Replace("<", "Little"); ;
                    str = str.Replace(">=", "Llarge"); ;
                    str = str.Replace("<=", "Llittle");
                    result = result + str + "|";
                }

                string strend = rpnStream[i].Replace(",", "@");
                strend = strend.Replace(">", "Large");
                strend = strend.Replace("<", "Little");
                strend = strend.Replace(">=", "Llarge");
                strend = strend.Replace("<=", "Llittle");
                result += strend;

            }
            result += ")";
            return result;
        }
	}
