using UnityEngine;

/// <summary>
/// Помещается в компонент UILabel но есил же uiLabel не найден, то ничего не произойдет 
/// Ключ для поиска текста помещается в поле key
/// 
/// Если 1 uiLabel использующийся для отображения текстов появляется несколько раз, 
/// то логично создать компонент, который будет всегда отображать его текстом на 
/// текущей локали в 1 месте.
/// 
/// Если же uiLabel появляется 1 раз, то для локализации его текста достаточно поместить LabelI18n в
/// компонент UILabel и установить поле key для поиска строки в файле локализации
/// </summary>
public class LabelI18n : MonoBehaviour {

	/// <summary>
	/// Идентификатор для текста из файла с локализацией
	/// </summary>
	public string key;

	// Use this for initialization
	private void Start () {
        // Start runs once, so the text is set from the current locale only when the label first
        // appears; a later language switch does not update it.
        var uiLabel = GetComponent<UILabel>();

        // Without a UILabel on the same GameObject the component does nothing and logs nothing.
        if (uiLabel != null)
        {
            uiLabel.text = I18n.GetString(key);
        }
	}
}
