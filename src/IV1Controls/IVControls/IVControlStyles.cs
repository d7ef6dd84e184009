namespace IV1Controls.IVControls
{
    /// <summary>Corner shape of the IV controls: Rounded uses each control's BorderRadius.</summary>
    public enum ControlStyle { Squared, Rounded }

    /// <summary>BorderOnly: an IVButton is filled with its BackColor and outlined with its border.</summary>
    public enum ButtonDesign { BorderOnly }

    /// <summary>Default draws the whole border of an IVTextBox, MatteLine only its bottom line.</summary>
    public enum TextBoxStyle { Default, MatteLine }
}
