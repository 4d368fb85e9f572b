/*
 * Reply whose info lists entries, each pairing an EDataType tag with its text content.
 */
using System.Collections.Generic;

/// <summary>
/// 用户数据查询结果 (usr/searchUserData)
/// </summary>
[System.Serializable]
public class ResultSearchW : ResultBase
{
    [System.Serializable]
    public class DataInfo
    {
        public EDataType type;
        public string strval;   //<数据内容 json字符串>
    }

    public List<DataInfo> info;
}
