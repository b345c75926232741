public enum eLanguage
{
    /// <summary>
    /// TextManager picks the text file from these names; renaming one breaks loading.
    /// </summary>
    eENGLISH = 0,
    eDUTCH,
    eRUSSIAN
}
