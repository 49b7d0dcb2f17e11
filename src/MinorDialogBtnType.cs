/// <summary>
/// Dialog buttons OkBtn through Years19 numbered 1 to 4 after None; Max is 5.
/// </summary>
public enum MinorDialogBtnType
{
    None,


    OkBtn,
    CanselBtn,

    Years16,
    Years19,

    Max,
}
