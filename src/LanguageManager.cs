/*
 * Supplies the confirmation prompts for deleting, loading and overwriting save data, and picks the
 * voice language. The public getters pass the result of getLanguage to private overloads that
 * switch over the Language enum. getVoiceLanguage derives its choice from the same value.
 */
using UnityEngine;

public class LanguageManager
{
	public enum Language { EN = 0, JP = 1, KR = 2, RU = 3, CN = 4, CNTR = 5, ES = 6 }

	public LanguageManager()
	{
	}

	/// <summary>
	/// Always returns EN, so the public prompt getters yield the English text and getVoiceLanguage
	/// returns Japanese.
	/// </summary>
	public static Language getLanguage()
	{
		return Language.EN;
	}

	public static string getDeleteMessage()
	{
		return getDeleteMessage(getLanguage());
	}

	public static string getLoadMessage()
	{
		return getLoadMessage(getLanguage());
	}

	public static string getOverWriteMessage()
	{
		return getOverWriteMessage(getLanguage());
	}

	private static string getDeleteMessage(Language language)
	{
		// The Korean text is the starting value, so any enum value without a case falls back to
		// it. The other two prompt methods follow the same pattern.
		string msg = "내용을 정말 삭제하시겠습니까?";

		switch (language)
		{
		case Language.EN:
			msg = "Are you sure to Delete?";
			break;
		case Language.JP:
			msg = "削除しますか？";
			break;
		case Language.KR:
			msg = "내용을 정말 삭제하시겠습니까?";
			break;
		case Language.RU:
			msg = "Вы точно хотите его удалить?";
			break;
		case Language.CN:
			msg = "删除档案吗？";
			break;
		case Language.CNTR:
			msg = "刪除檔案嗎？";
			break;
		case Language.ES:
			msg = "¿Seguro que quiere eliminarlo?";
			break;
		}

		return msg;
	}

	private static string getLoadMessage(Language language)
	{
		string msg = "내용을 불러오시겠습니까?";

		switch (language)
		{
		case Language.EN:
			msg = "Load this Data?";
			break;
		case Language.JP:
			msg = "ロードしますか？";
			break;
		case Language.KR:
			msg = "내용을 불러오시겠습니까?";
			break;
		case Language.RU:
			msg = "Загрузить файл Сохр.?";
			break;
		case Language.CN:
			msg = "读取进度吗？";
			break;
		case Language.CNTR:
			msg = "讀取進度嗎？";
			break;
		case Language.ES:
			msg = "¿Cargar este dato?";
			break;
		}

		return msg;
	}

	private static string getOverWriteMessage(Language language)
	{
		string msg = "여기에 덮어쓰시겠습니까?";

		switch (language)
		{
		case Language.EN:
			msg = "Overwrite Save Data?";
			break;
		case Language.JP:
			msg = "上書きしますか？";
			break;
		case Language.KR:
			msg = "여기에 덮어쓰시겠습니까?";
			break;
		case Language.RU:
			msg = "Перезаписать Файл Сохр.?";
			break;
		case Language.CN:
			msg = "保存进度吗？";
			break;
		case Language.CNTR:
			msg = "保存進度嗎？";
			break;
		case Language.ES:
			msg = "¿Reemplazar datos guardados?";
			break;
		}

		return msg;
	}

	/// <summary>
	/// Maps onto the separate GameOptions.Language enum: KR gives Korean, and every other value
	/// gives Japanese.
	/// </summary>
	public static GameOptions.Language getVoiceLanguage()
	{
		if (getLanguage() == Language.KR)
		{
			return GameOptions.Language.Korean;
		}
		else
		{
			return GameOptions.Language.Japanese;
		}
	}
}
