/*
 * Keeps a Button and its TextMeshPro label in step. SetInteractable toggles the button and sets
 * the label to full alpha when enabled or half alpha when disabled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UITextButtonAutoColor : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI txtEffectedText;

    private Button btnMain;

    private void Awake()
    {
        // btnMain is assigned only here, so SetInteractable needs Awake to have run first.
        btnMain = GetComponent<Button>();
    }

    public void SetInteractable(bool isInteractable)
    {
        btnMain.interactable = isInteractable;
        ChangeTextStage(isInteractable);
    }

    /// <summary>
    /// Change text alpha on isOn
    /// </summary>
    /// <param name="isOn"></param>
    private void ChangeTextStage(bool isOn)
    {
        // Only alpha changes; the label's RGB stays whatever it already is.
        var color = txtEffectedText.color;
        color.a = isOn ? 1f : .5f;
        txtEffectedText.color = color;
    }
}
