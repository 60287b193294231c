/// <summary>
/// 编译宏的查询: 每个问题由一个编译宏回答
/// </summary>
public static class EnvUtils
{
    public static bool IsUnity_Editor()
    {
#if UNITY_EDITOR
        return true;
#else
        return false;
#endif
    }

    public static bool IsEDITOR_ABMOD()
    {
#if EDITOR_ABMOD
        return true;
#else
        return false;
#endif
    }

    public static bool IsDEVELOPMENT_BUILD()
    {
#if DEVELOPMENT_BUILD
        return true;
#else
        return false;
#endif
    }

    public static bool IsUNITY_IOS()
    {
#if UNITY_IOS
        return true;
#else
        return false;
#endif
    }

    public static bool IsPCLogic()
    {
#if PC_LOGIC
        return true;
#else
        return false;
#endif
    }

    public static bool IsCustomAccout()
    {
#if CUSTOM_ACCOUNT
        return true;
#else
        return false;
#endif
    }

    public static bool IsDalleRo()
    {
#if DALLERO
        return true;
#else
        return false;
#endif
    }

    public static bool IsLYIxroVio()
    {
#if LY_IXROVIO
        return true;
#else
        return false;
#endif
    }

    public static bool IsLyVietnam()
    {
#if LY_VIETNAM
        return true;
#else
        return false;
#endif
    }

    public static bool IsLYKorea()
    {
#if LY_KOREA
        return true;
#else
        return false;
#endif
    }

    public static bool IsMultiLang()
    {
#if MULTI_LANG
        return true;
#else
        return false;
#endif
    }

    public static bool IsPrisaZa()
    {
#if PRISAZA
        return true;
#else
        return false;
#endif
    }

    public static bool IsMLQuick()
    {
#if ML_QUICK
        return true;
#else
        return false;
#endif
    }

    public static bool IsMLQuickDOT1()
    {
#if ML_QUICK_DOT1
        return true;
#else
        return false;
#endif
    }
}
