/*
 * Applies per-language overrides to this GameObject once, in Start. When the current language from
 * LanguageMgr matches ActiveLanguage, it can set the active state, local scale and local position,
 * and then write one of three typed values into a named public field of another MonoBehaviour
 * through reflection. If the language does not match, nothing changes.
 */
using UnityEngine;
using System;
using LTComm;

public class ActionForLanguage : MonoBehaviour
{
    /// <summary>
    /// Compared by casting to UnityEngine.SystemLanguage, so each member's number has to equal the
    /// value of the SystemLanguage member it names.
    /// </summary>
    public enum SystemLanguageV2
    {
        //
        // 摘要:
        //     English.
        English = 0xA,
        //
        // 摘要:
        //     Unknown.
        Unknown = 40,
        //
        // 摘要:
        //     Chinese.
        Chinese = 6,
    }
  
	public SystemLanguageV2 ActiveLanguage = SystemLanguageV2.Chinese;
    public bool Active = false;
    public bool activeValue = true;

    public bool Scale = false;
    public Vector3 ScaleValue;


    public bool Pos = false;
    public Vector3 PosValue;


    public MonoBehaviour CustomValueMono;
    public string CustomValueField;
    public ValueType CustomValueType;
    public string CustomValueType_str;
    public int CustomValueType_int;
    public Vector3 CustomValueType_vec3;

    /// <summary>
    /// Inside this class this nested enum hides System.ValueType. It picks which of the three
    /// CustomValueType_ fields is written.
    /// </summary>
    public enum ValueType { v_int, v_str ,v_vec3 }

    public void Start()
    {
        var mLanguage = LanguageMgr.Instance.CurLanguageType;
        if (mLanguage != (SystemLanguage)ActiveLanguage)
        {
            return;
        }
        if (Active)
        {
            this.gameObject.SetActive(activeValue);
        }

        if (Scale)
        {
            this.transform.localScale = ScaleValue;
        }

        if (Pos)
        {
            this.transform.localPosition = PosValue;
        }


        if (CustomValueMono != null)
        {
            try
            {
                var mcustomMono = CustomValueMono;
                var mType = mcustomMono.GetType();
                // Only public instance fields are found. A missing name leaves mField null, and a
                // value whose type does not fit makes SetValue throw; both land in the catch
                // below, which logs the error and leaves the field unchanged.
                var mField = mType.GetField(CustomValueField, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                object mCustomValue = null;
                switch (CustomValueType)
                {
                    case ValueType.v_int:
                        mCustomValue = CustomValueType_int;
                        break;
                    case ValueType.v_str:
                        mCustomValue = CustomValueType_str;
                        break;
                    case ValueType.v_vec3:
                        mCustomValue = CustomValueType_vec3;
                        break;
                }
                mField.SetValue(mcustomMono, mCustomValue);
            }
            catch (Exception e)
            {
                LtLog.Error(e.ToString());
            }
        }
    }
}
