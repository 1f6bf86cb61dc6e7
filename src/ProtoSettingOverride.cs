/*
 * Overrides a setting's string value and expression, creating and registering the setting under
 * its id when none exists. HandleCustomType keeps the expression as text, and Override parses it
 * back into an RPN stream.
 */
using System.Reflection;
using UnityEngine;
public class ProtoSettingOverride : ProtoOverride
{
    public string id = string.Empty;
    public string stringValue = string.Empty;
    /// <summary>
    /// Has no initialiser, so HandleCustomType and Override both turn null into an empty string
    /// before use.
    /// </summary>
    public string expressionValue;
    protected override void HandleCustomType(ProtoMemberEntry entry, FieldInfo fInfo)
    {
        if (entry.mValue != null)
        {
            if(entry.mType == typeof(ProtoExpression))
            {
				expressionValue = ProtoExpressionOverride.create ((ProtoExpression)entry.mValue).ToString ();
            }

            if (expressionValue == null)
            {
                expressionValue = string.Empty;
            }
        }
    }

	public override void Override(){
		ProtoSetting targetSeetting = SVProtoDatabase.GetDataByTypeAndId<ProtoSetting> (id);

		if (targetSeetting == null) {
			targetSeetting = new ProtoSetting ();
			SVProtoDatabase.instance.datas [id] = targetSeetting;
		}

		targetSeetting.id = id;
		targetSeetting.stringValue = stringValue;
		
        if (expressionValue == null)
        {
            expressionValue = string.Empty;
        }

		ProtoExpressionOverride expression = ProtoExpressionOverride.create (expressionValue);
		// With no parsed stream, the method returns after the id and string value are written, and
		// the existing expression is left untouched. Otherwise only its rpnStream is replaced,
		// inside the existing expressionValue object.
		if (expression.rpnStream == null) // no value for expression

			return;

		targetSeetting.expressionValue.rpnStream = expression.rpnStream;
	}
}
