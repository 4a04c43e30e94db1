/*
 * Holds one received box message and builds its display title and body. GetTitleText and
 * GetBodyText each gather string values from a nested object in json_obj ("title_values" or
 * "body_values") and pass them as string.Format arguments. They apply those arguments either to
 * the raw title or body, or to text that LanguageManager looks up with it as a key. When json_obj
 * is null, both methods work without arguments.
 */
using UnityEngine;
using SmartLocalization;
using System.Collections.Generic;

public class BoxContentInfo
{
	public	long	sender_id;		// uid (0 when system gift)
	public	string	sender_name;
	public	long	depo_id;		// depo_id
	public	string	title;
	public  string  body;
	public	Sfs2X.Entities.Data.ISFSObject	json_obj;
	public	string	content_type;
	public	int		item_id;
	public	long	content_count;
	public	long	created_ago;	// 몇초 전에 받았는지
	public	string	title_type;
	public	bool	read_check;

	public BoxContentInfo() {}

	public string GetTitleText()
	{
		// Any title_type other than "custom" or "system" falls through and returns this empty
		// string.
		string str = string.Empty;
		List<string>	lstStrTitle=new List<string>();

		if (json_obj != null)
		{
			Sfs2X.Entities.Data.ISFSObject title_values = json_obj.GetSFSObject("title_values");
			if (title_values != null)
			{
				// Arguments follow the order GetKeys returns, so {0}, {1} match key enumeration
				// order, not key names.
				string[] keys = title_values.GetKeys();
				foreach (string key in keys)
				{
					lstStrTitle.Add(title_values.GetUtfString(key));
				}
			}
		}

		// Here the title itself is the format string, e.g. title "Won {0}" with one value "500"
		// gives "Won 500".
		if (title_type == "custom")
		{
			if (lstStrTitle.Count>0)
				str = string.Format(this.title, lstStrTitle.ToArray());
			else
				str = this.title;
		}
		else if (this.title_type == "system")
		{
			// A positive sender_id ignores title and its values and fills the fixed localized key
			// with sender_name as {0}.
			if (this.sender_id > 0L)
			{
				str = string.Format( LanguageManager.Instance.GetTextValue("BoxGiftListItem.SentYouGifts"), this.sender_name);
			}
			else
			{
				// With no sender, title is treated as a localization key rather than literal text.
				if(lstStrTitle.Count>0)
					str = string.Format(LanguageManager.Instance.GetTextValue(this.title), lstStrTitle.ToArray());
				else
					str = LanguageManager.Instance.GetTextValue(this.title);
			}
		}
		return str;
	}

	public string GetBodyText()
	{
		string strBodyString = string.Empty;
		List<string> lstBodyStr = new List<string>();

		bool isBodyLocalized = false;
		
		if (json_obj != null)
		{
			// This flag only matters when body_values supplies arguments; it picks a localized
			// template over the literal body.
			isBodyLocalized = json_obj.GetBool("is_body_localized");

			Sfs2X.Entities.Data.ISFSObject body_values = json_obj.GetSFSObject("body_values");
			if (body_values != null)
			{
				string[] keys = body_values.GetKeys();
				foreach (string key in keys)
				{
					lstBodyStr.Add(body_values.GetUtfString(key));
				}
			}
		}

		// Without arguments the body is returned as is, never looked up, even when
		// is_body_localized is true.
		if (lstBodyStr.Count>0)
		{
			if (isBodyLocalized == true)
				strBodyString = string.Format(LanguageManager.Instance.GetTextValue(this.body), lstBodyStr.ToArray());
			else
				strBodyString = string.Format(this.body, lstBodyStr.ToArray());
		}
		else
			strBodyString = this.body;

		return strBodyString;
	}
};
