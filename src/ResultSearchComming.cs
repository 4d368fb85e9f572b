/*
 * Deserialized reply whose info nests the record list in an object that also carries paging data;
 * the nested classes are Serializable so Unity's serializer can fill them.
 */
using System.Collections.Generic;

/// <summary>
/// 查询上传的图片/版本记录 (com/searchCommImg)
/// </summary>
[System.Serializable]
public class ResultSearchComming : ResultBase
{
    [System.Serializable]
    public class SearchComming
    {
        public PageInfo pageInfo;   //<页面信息 分页查询的时候才会返回>
        public List<CommingInfo> list;

        [System.Serializable]
        public class CommingInfo
        {
            public int id;
            public string url;      //<文件下载地址>
            public string param;    //<参数 版本记录时为版本号>
        }
    }

    public SearchComming info;
}
