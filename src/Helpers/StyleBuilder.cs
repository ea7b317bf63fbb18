using System.Text;

namespace com.evrivo.lib.BlazorComponents.Helpers;

/// <summary>
/// Builds an inline style from a caller's style and properties added on a condition.
/// </summary>
public class StyleBuilder
{
    private readonly StringBuilder _style = new();

    public StyleBuilder(string style)
    {
        style = style?.Trim() ?? "";
        _style.Append(style);
        // The caller's last declaration may lack its semicolon; the next property needs one before it.
        if (style.Length > 0 && !style.EndsWith(';'))
        {
            _style.Append(';');
        }
    }

    public StyleBuilder AddStyle(string property, string value, bool styleIf = true)
    {
        if (styleIf)
        {
            _style.Append($" {property}: {value};");
        }
        return this;
    }

    public string Build()
    {
        return _style.ToString().Trim();
    }
}
