// Replacement for the NGUI library, written from the game's calls: UIInput, a text field. It keeps its
// value (cut to characterLimit, checked by the validation and onValidate), shows it on its label (the
// defaultText when empty), runs onChange when it changes and onSubmit on Submit(); it is selected
// through UICamera.selectedObject (OnSelect).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum InputType { Standard, AutoCorrect, Password }
	public enum Validation { None, Integer, Float, Alphanumeric, Username, Name }

	public delegate char OnValidate(string text, int charIndex, char addedChar);

	public static UIInput current;
	public static UIInput selection;

	public UILabel label;
	public InputType inputType = InputType.Standard;
	public Validation validation = Validation.None;
	public int characterLimit = 0;
	public string savedAs;
	public Color activeTextColor = Color.white;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public OnValidate onValidate;

	[SerializeField][HideInInspector] protected string mValue;
	[System.NonSerialized] protected string mDefaultText = "";
	[System.NonSerialized] protected Color mDefaultColor = Color.white;
	[System.NonSerialized] protected bool mDoInit = true;

	/// <summary>Text shown on the label while the value is empty.</summary>
	public string defaultText
	{
		get
		{
			if (mDoInit) Init();
			return mDefaultText;
		}
		set
		{
			if (mDoInit) Init();
			mDefaultText = value;
			UpdateLabel();
		}
	}

	public string value
	{
		get
		{
			if (mDoInit) Init();
			return mValue;
		}
		set
		{
			if (mDoInit) Init();
			if (value == null) value = "";
			value = Validate(value);
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (mValue != value)
			{
				mValue = value;
				SaveToPlayerPrefs(mValue);
				UpdateLabel();
				ExecuteOnChange();
			}
			else UpdateLabel();
		}
	}

	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if (!value) { if (isSelected) UICamera.selectedObject = null; }
			else UICamera.selectedObject = gameObject;
		}
	}

	/// <summary>The text with the characters the validation does not allow left out.</summary>
	public string Validate(string val)
	{
		if (string.IsNullOrEmpty(val)) return "";
		if (validation == Validation.None && onValidate == null) return val;
		System.Text.StringBuilder sb = new System.Text.StringBuilder(val.Length);
		for (int i = 0; i < val.Length; ++i)
		{
			char c = val[i];
			if (onValidate != null) c = onValidate(sb.ToString(), sb.Length, c);
			else if (validation != Validation.None) c = Validate(sb.ToString(), sb.Length, c);
			if (c != 0) sb.Append(c);
		}
		return sb.ToString();
	}

	protected char Validate(string text, int pos, char ch)
	{
		if (validation == Validation.None || !enabled) return ch;
		if (validation == Validation.Integer)
		{
			if (ch >= '0' && ch <= '9') return ch;
			if (ch == '-' && pos == 0 && !text.Contains("-")) return ch;
		}
		else if (validation == Validation.Float)
		{
			if (ch >= '0' && ch <= '9') return ch;
			if (ch == '-' && pos == 0 && !text.Contains("-")) return ch;
			if (ch == '.' && !text.Contains(".")) return ch;
		}
		else if (validation == Validation.Alphanumeric)
		{
			if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9')) return ch;
		}
		else if (validation == Validation.Username)
		{
			if (ch >= 'A' && ch <= 'Z') return (char)(ch - 'A' + 'a');
			if ((ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9')) return ch;
		}
		else if (validation == Validation.Name)
		{
			char lastChar = (text.Length > 0) ? text[Mathf.Clamp(pos, 0, text.Length - 1)] : ' ';
			if (ch >= 'a' && ch <= 'z') return (lastChar == ' ') ? (char)(ch - 'a' + 'A') : ch;
			if (ch >= 'A' && ch <= 'Z') return (lastChar != ' ' && lastChar != '\'') ? (char)(ch - 'A' + 'a') : ch;
			if (ch == '\'' && lastChar != ' ' && lastChar != '\'' && !text.Contains("'")) return ch;
			if (ch == ' ' && lastChar != ' ' && lastChar != '\'') return ch;
		}
		return (char)0;
	}

	void Start()
	{
		if (mDoInit) Init();
		if (!string.IsNullOrEmpty(savedAs) && PlayerPrefs.HasKey(savedAs)) value = PlayerPrefs.GetString(savedAs);
		else UpdateLabel();
	}

	protected void Init()
	{
		if (mDoInit && label != null)
		{
			mDoInit = false;
			mDefaultText = label.text;
			mDefaultColor = label.color;
			if (mValue == null) mValue = "";
		}
		else if (mDoInit && label == null)
		{
			if (mValue == null) mValue = "";
		}
	}

	protected void SaveToPlayerPrefs(string val)
	{
		if (!string.IsNullOrEmpty(savedAs))
		{
			if (string.IsNullOrEmpty(val)) PlayerPrefs.DeleteKey(savedAs);
			else PlayerPrefs.SetString(savedAs, val);
		}
	}

	protected virtual void OnSelect(bool isSelected)
	{
		if (isSelected)
		{
			selection = this;
			UpdateLabel();
		}
		else if (selection == this)
		{
			selection = null;
			UpdateLabel();
		}
	}

	/// <summary>Runs onSubmit with UIInput.current set (what the return key does).</summary>
	public void Submit()
	{
		if (NGUITools.GetActive(this))
		{
			current = this;
			try { EventDelegate.Execute(onSubmit); }
			finally { current = null; }
			SaveToPlayerPrefs(mValue);
		}
	}

	/// <summary>Shows the value on the label (masked for passwords; the default text in its colour when empty).</summary>
	public void UpdateLabel()
	{
		if (label == null) return;
		if (mDoInit) Init();
		bool isEmpty = string.IsNullOrEmpty(mValue);
		string processed;
		if (isEmpty && !isSelected)
		{
			processed = mDefaultText;
			label.color = mDefaultColor;
		}
		else
		{
			processed = (inputType == InputType.Password) ? new string('*', mValue.Length) : mValue;
			label.color = isSelected ? activeTextColor : mDefaultColor;
		}
		label.text = processed;
	}

	protected void ExecuteOnChange()
	{
		if (current == null && EventDelegate.IsValid(onChange))
		{
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}

}
