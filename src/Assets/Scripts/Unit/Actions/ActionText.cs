/*
 * Stores the designer-set names and color for each way a unit can kill, and the cause-of-death
 * text shown on the lose screen. LoadActionText pushes the per-action strings onto the parent's
 * actions, and SetDeathInfo records who killed this unit and how.
 */
using UnityEngine;

/// <summary>
/// Holds the strings used for the lose screen based on caster and method of killing
/// </summary>
public class ActionText : MonoBehaviour
{
    /// <summary>
    /// Filled at runtime by SetDeathInfo, so Unity does not serialize these fields.
    /// </summary>
    [System.NonSerialized]
    public LoseScreen.TextInfo causeOfDeathCasterInfo;
    [System.NonSerialized]
    public LoseScreen.TextInfo causeOfDeathMethodInfo;

    [SerializeField]
    string primaryActionString;
    /// <summary>
    /// One color is shared by all six action strings.
    /// </summary>
    [SerializeField]
    Color actionTextColor;
    [SerializeField]
    string secondaryActionString;
    [SerializeField]
    string primaryComboString;
    [SerializeField]
    string secondaryComboString;
    [SerializeField]
    string primaryChargedActionString;
    [SerializeField]
    string secondaryChargedComboString;

    [SerializeField]
    public LoseScreen.TextInfo killNameInfo;

    /// <summary>
    /// Gives each action slot of the parent its matching string, all in actionTextColor. Empty
    /// slots are skipped, so a unit with only a primary action gets only primaryActionString.
    /// </summary>
    public void LoadActionText(ActionUnit parent)
    {
        if (parent.PrimaryAction != null)
            parent.PrimaryAction.killMethodInfo = new LoseScreen.TextInfo(primaryActionString, actionTextColor);
        if (parent.SecondaryAction != null)
            parent.SecondaryAction.killMethodInfo = new LoseScreen.TextInfo(secondaryActionString, actionTextColor);
        if (parent.PrimaryCombo != null)
            parent.PrimaryCombo.killMethodInfo = new LoseScreen.TextInfo(primaryComboString, actionTextColor);
        if (parent.SecondaryCombo != null)
            parent.SecondaryCombo.killMethodInfo = new LoseScreen.TextInfo(secondaryComboString, actionTextColor);
        if (parent.PrimaryChargedAction != null)
            parent.PrimaryChargedAction.killMethodInfo = new LoseScreen.TextInfo(primaryChargedActionString, actionTextColor);
        if (parent.SecondaryChargedCombo != null)
            parent.SecondaryChargedCombo.killMethodInfo = new LoseScreen.TextInfo(secondaryChargedComboString, actionTextColor);

    }

    /// <summary>
    /// Builds both records from raw strings and colors. Each text keeps its own color.
    /// </summary>
    public void SetDeathInfo(string causeOfDeathCaster, string causeOfDeathAction, Color causeOfDeathCasterColor, Color causeOfDeathActionColor)
    {
        causeOfDeathCasterInfo = new LoseScreen.TextInfo(causeOfDeathCaster, causeOfDeathCasterColor);
        causeOfDeathMethodInfo = new LoseScreen.TextInfo(causeOfDeathAction, causeOfDeathActionColor);
    }

    /// <summary>
    /// Stores both records as given, without building new ones.
    /// </summary>
    public void SetDeathInfo(LoseScreen.TextInfo causeOfDeathCasterInfo, LoseScreen.TextInfo causeOfDeathMethodInfo)
    {
        this.causeOfDeathCasterInfo = causeOfDeathCasterInfo;
        this.causeOfDeathMethodInfo = causeOfDeathMethodInfo;
    }
}
