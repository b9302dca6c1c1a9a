/*
 * Serializable row model for BodyMgr: display name, English key name_en matched in okBtn_OnClick,
 * value, unit and a cup flag; tag is not set here.
 */
using System;

[Serializable]
public class bodyItemData
{
	public string name = string.Empty;

	public string name_en = string.Empty;

	public string unit = string.Empty;

	public string tag = string.Empty;

	public float value;

	public bool iscup;

	public bodyItemData(string _name, string _name_en, float _value, string _unit, bool _iscup = false)
	{
		name = _name;
		name_en = _name_en;
		value = _value;
		unit = _unit;
		iscup = _iscup;
	}
}
