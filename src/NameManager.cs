/*
 * Loads a disallowed-word list, surnames and male and female given names from text assets in
 * Start. It builds random names as surname plus a given name chosen by sex, validates player and
 * family names (null means valid, otherwise the first failure message), and masks banned words
 * with asterisks.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Text;

public class NameManager : MonoBehaviour
{
	[HideInInspector]
	public const int SEX_MALE = 0;
	[HideInInspector]
	public const int SEX_FEMALE = 1;
	
	public static NameManager Instance;
	
	public TextAsset Asset_disallow;
	public TextAsset Asset_surname;
	public TextAsset Asset_maleName;
	public TextAsset Asset_femaleName;
	
	string[] disallowList;
	string[] surnameList;
	string[] maleNameList;
	string[] femaleNameList;
	
	/// <summary>
	/// Instance is set at construction, but the lists are filled only in Start, so calls made
	/// before Start find them null.
	/// </summary>
	public NameManager()
	{
		Instance = this;
	}
	
	void Start()
	{
		readDisallow();
		readFamilyNames();
		readGivenNamesMale();
		readGivenNamesFemale();
	}
	
	public string getRandomName( int sex )
	{
		string randomName = string.Empty;
		string surname = surnameList[ Random.Range( 0, surnameList.Length ) ];
		string[] nameList = sex == SEX_MALE ? maleNameList : femaleNameList;
		int[] num = new int[] { 1, 2, 3 };
		int[] rate = new int[] { 15, 35, 60 };
		int rndNum = getRandomId( num, rate, 100 );
		randomName += surname;
		string givenName = nameList[ Random.Range( 0, nameList.Length ) ];
		randomName += givenName;
		return randomName;
	}
	
	/// <summary>
	/// Checks run in order: blank, then characters outside word characters and the CJK range
	/// (spaces included), then any banned substring.
	/// </summary>
	public string checkRightful( string name )
	{
		if ( name.Replace( " ", string.Empty ) == string.Empty )
		{
			return LanguageConfManager.Instance.GetLanguageStrByKey( "GiveName_EmptyName" );
		}
		if ( !Regex.IsMatch( name, "^[\\w\\u4e00-\\u9fa5]+$" ) )
		{
			return LanguageConfManager.Instance.GetLanguageStrByKey( "GiveName_LimitName" );
		}
		foreach ( var item in disallowList )
		{
			if ( name.Contains( item ) )
			{
				return LanguageConfManager.Instance.GetLanguageStrByKey( "GiveName_LegalName" );
			}
		}
		return null;
	}

	public string checkRightfulForFamily( string name )
	{
		if(name.Replace(" ",string.Empty)==string.Empty){
			return "家族名不能为空。";
		}
		if(!Regex.IsMatch(name,"^[\\w\\u4e00-\\u9fa5]+$")){
			return "家族名只限汉字、字母和数字。";
		}
		foreach(var str in disallowList)
		{
			if(name.Contains(str))
			{
				return "含有违禁词，换一个名字试试吧。";
			}
		}
		return null;
	}

	// 屏蔽脏词拆分
	public string ReplaceDisallowStrs(string str)
	{
		// Strips listed punctuation and spaces, recording each one's index, masks every banned
		// word with as many asterisks as it has characters, then puts the stripped characters
		// back. Example: "a-b" with banned "ab" becomes "ab", then "**", then "*-*".
		char[] FilterStr = "^[]/-*×―()$%~!@#—…&￥+=<>《》！?？:：•`、。，,;；\"'‘’“”≤_.\\ ".ToCharArray();
		
		char[] targetStrArry = str.ToCharArray();
		Dictionary<int,char> oldStrDic = new Dictionary<int,char>();
		
		for(int j = 0;j<targetStrArry.Length;j++)
		{
			foreach(var c in FilterStr)
			{
				if(targetStrArry[j].Equals(c))
				{
					oldStrDic.Add(j,targetStrArry[j]);
					targetStrArry[j] = ' ';
					break;
				}
			}
		}
		str = new string(targetStrArry).Replace(" ", string.Empty);
		foreach(var disStr in disallowList)
		{
			if(str.Contains(disStr))
			{
				string returnStr = string.Empty;
				for (int j = 0; j < disStr.Length; j++)
				{
					returnStr += "*";
				}
				str = str.Replace(disStr,returnStr);
			}
		}
		foreach(var ins in oldStrDic)
		{
			string s = str.Insert(ins.Key,ins.Value.ToString());
			str = s;
		}
		return str;
	}
	
	public int getStrLength(string value)
	{
		// Byte count under the platform's default encoding, so the result can differ between
		// platforms for non-ASCII text.
		return System.Text.Encoding.Default.GetBytes(value).Length;
	}
	
	void readDisallow()
	{
		if ( Asset_disallow == null )
		{
			return;
		}
		
		string txt = Asset_disallow.text;
		// Splits on both \n and \r so CRLF files give clean entries; the name lists split on \n
		// only.
		disallowList = txt.Split( new string[] { "\n", "\r" }, System.StringSplitOptions.RemoveEmptyEntries);
	}
	
	void readFamilyNames()
	{
		if ( Asset_surname == null )
		{
			return;
		}
		string txt = Asset_surname.text;
		surnameList = txt.Split( new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries );
	}
	
	void readGivenNamesMale()
	{
		if ( Asset_maleName == null )
		{
			return;
		}
		string txt = Asset_maleName.text;
		maleNameList = txt.Split( new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries );
	}
	
	void readGivenNamesFemale()
	{
		if ( Asset_femaleName == null )
		{
			return;
		}
		string txt = Asset_femaleName.text;
		femaleNameList = txt.Split( new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries );
	}
	
	/// <summary>
	/// Weighted pick: with rates 15, 35, 60 and maxrate 100 the running sums are 15, 50 and 110, so
	/// draws 0–14 give index 0, 15–49 give 1, and 50–99 give 2; a draw past every sum returns the
	/// last index.
	/// </summary>
	int getRandomId( int[] idlist, int[] ratelist, int maxrate )
	{
		int randomNum = Random.Range( 0, maxrate );
		int listIndex = 0;
		int rateSum = 0;
		for ( int i = 0; i < ratelist.Length; i++ )
		{
			rateSum = rateSum + ratelist[ i ];
			listIndex = i;
			if ( randomNum < rateSum )
			{
				break;
			}
		}
		return idlist[ listIndex ];
	}
}
