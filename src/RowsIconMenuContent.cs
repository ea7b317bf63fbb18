/*
 * Describes one row of a RowsIconMenu: its icon, label, styling and click delegate, with
 * SubContent holding nested rows. Each instance gets its own GUID Id, which RowsIconMenu uses to
 * spare the opening row.
 */
using System.Collections.Generic;

namespace com.evrivo.lib.BlazorComponents.Components.ContextMenu;

public class RowsIconMenuContent
{
    public delegate void OnclickMethodType();
    public static readonly string BlankSpace = "rzjMmkKtXAxTgszGpB9hGf4eTP9w8iVA";
    
    internal string Id {get;set;} = System.Guid.NewGuid().ToString();
    public string Icon {get;set;}= "";
    public string Style {get;set;}
    public string Class {get;set;}
    public string Label {get;set;}

    public OnclickMethodType OnClick {get; set;}

    public List<RowsIconMenuContent> SubContent {get;set;} = new List<RowsIconMenuContent>();
}
