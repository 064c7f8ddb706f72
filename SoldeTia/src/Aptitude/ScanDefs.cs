namespace SoldeTia.Aptitude
{
    /// <summary>
    /// 描点方向（CMicroAdvancedData.m_nScanDirection）
    /// </summary>
    public enum enumScanDirectionType
    {
        enSMT_RIGHT_DOWN_DIRECTION,//0 横向
        enSMT_DOWN_RIGHT_DIRECTION,//1 纵向
    }

    /// <summary>
    /// 描点方式（CMicroAdvancedData.m_nScanDotType）
    /// </summary>
    public enum enumScanType
    {
        enSMT_NONCONTINUOUS,//0 全局描点，无分组
    }
}
