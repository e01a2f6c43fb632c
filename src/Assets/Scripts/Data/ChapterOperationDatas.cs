/// <summary>
/// Serializable holder for an array of OperationBase references.
/// </summary>
[System.Serializable]
public class ChapterOperationDatas
{
    public OperationBase[] m_ChapterOperationDatas;
}
