using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Replies are read with JsonUtility.FromJson, which fills only public fields. Each field name must
/// match its JSON key exactly, and a key missing from the reply leaves the field at its default (0,
/// null, false).
/// </summary>
[System.Serializable]
public class ResultCommonInt : ResultBase
{
    public int info;
}

/// <summary>
/// Same shape as ResultCommonInt, but info is text. Pick the class that matches the type of the
/// reply's info.
/// </summary>
public class ResultCommonString : ResultBase
{
    public string info;
}
/// <summary>
/// APP的appID
/// </summary>
[System.Serializable]
public class ResultGetAppID:ResultBase
{
    //app认证的APPId以及密钥
    public string appId;
    public string appSecret;
    public string info;
}
/// <summary>
/// 页面信息
/// </summary>
[System.Serializable]
public class PageInfo
{
    /// <summary>
    /// Only paged queries fill these. Other replies leave them at 0.
    /// </summary>
    public int page_cnt;		//总页数
    public int which_page;	//当前查看页面
    public int page_size;		//每页显示的记录数
    public int page_start;	//本页第一条记录的序号
    public int page_end;		//本页最后一条记录的序号
    public int total_cnt;	//查询得到的总记录数
};
//授权记录
[System.Serializable]
public class ColicenseInfo
{
    public int id;
    public int coid;
    public int type;
    public int apiAccId;
    public string pkgCode;
    public string machKey;
    /// <summary>
    /// Times stay strings because JsonUtility cannot read DateTime. Parse them before comparing or
    /// doing arithmetic.
    /// </summary>
    public string opTm;
    public string expireTm;
    public string jsonInfo;
    public int pricePerDays;
}

[System.Serializable]
public class ResultSearchColicense:ResultBase
{
    /// <summary>
    /// Paged search replies share one shape: ResultBase fields at the top, then info holding
    /// pageInfo and list. Renaming info, pageInfo or list breaks the match with the JSON keys, and
    /// those fields are then left unfilled without any error.
    /// </summary>
    [System.Serializable]
    public class Info
    {
        public PageInfo pageInfo; //<页面信息 分页查询的时候才会返回>
        public List<ColicenseInfo> list;
    }

    public Info info;
}

//接口具体的信息结构体
[System.Serializable]
public class ApiInfo
{
    public int id;
    public int type;			//<1：3D管理 2：公共旗舰版 3：公共增强版 4：公共基础版>
    public string name;	//<接口名称>
    public string url;		//<接口url 例如:sdk/api1/accessToken >
    public string intfName;//<接口所属模块 用于检查接口交互情况>
    public int price;			//<接口价格 迪马兑>
    public string descInfo;	//接口描述信息>
    public string opTm;

    //接口对应的图片 pkg文件
    public List<FileListInfo> fileList;

    //接口描述信息
    [System.Serializable]
    public class DescInfo
    {
        public BasicInfo basicInfo;
        [System.Serializable]
        public class BasicInfo
        {
            public string mark;//参考同样几口
        public string productMark;//<RTS 标记 对于该api有特殊要求必须进行设置rts才能生效>
    }
    };

   

    [System.Serializable]
    //pkg文件信息
    public class FileListInfo
    {
        public int id;
        public int coid;
        public int type;		//<1:pkg文件 2：lic文件 3：视频文件 4：资源文件>
        public int rid;			//<级联显示 pkg 文件对应的资源文件ID>
        public int seqno;		//<序号 用于资源文件的排序 非资源文件不需要序号>
        public string url;		//<文件下载地址>
        public string fileName;//<文件名称>
        public string param;	//<参数字段 暂时保留>
        public string param1; //<<参数字段 type为1 记录pkg的CRC信息 type为2 记录 license的 信息>
        public string lastUrlTm;
        public bool allowOne;
    };
}

[System.Serializable]
public class ApiPriceInfo
{
    public int id;
    public int apiId;
    public int minCnt;		//<迪码兑 如果为0或者不传 取api列表存放价格>
    public int price;			//<适用的迪码价格>
    public int validDays;	//<接口默认有效长度 没有传则以最长存取为准>
    public int buyCnt;
    public string mark;	 //<价格标记 有特殊介绍>
    /// <summary>
    /// The price record embeds a whole ApiInfo, and ApiAccountInfo embeds the price. One account
    /// row therefore carries three levels of objects.
    /// </summary>
    public ApiInfo api;  //API详细信息

    //价格标签信息
    [System.Serializable]
    public class MarkInfo
    {
        public string mark;
        public string setMalConfig;

        [System.Serializable]
        public class SetMalConfigInfo
        {
            public int id;
            public string mark;
        };
    };
}
//接口账户信息
[System.Serializable]
public class ApiAccountInfo
{
    public int id;
    public int apiId; //APIID
    public int coid;
    public int callCnt; //<调用次数>
    public int restCnt;
    public string bapass;
    public string expireTm;
    public int validDays;//有效天数

    /// <summary>
    /// Here api is a string, while ApiPriceInfo.api is an ApiInfo object. The same key is read as
    /// different types in the two classes.
    /// </summary>
    public string api;
    public string coName;
    public ApiPriceInfo apiPrice;//价格信息
}

[System.Serializable]
public class ResultSearchTryCode : ResultBase
{
    [System.Serializable]
    public class Info
    {
        public PageInfo pageInfo;   //<页面信息 分页查询的时候才会返回>
        public List<SearchTryCodeInfo> list;
    }

    [System.Serializable]
    public class SearchTryCodeInfo
    {
        public int id;
        public int type; //<//< SearchType 1：管理库授权码 其它 类型待定>;
        public string code;
        public int validDays;
        public int createUid; //<生成人员>
        public string createTm;
        public int bindCoid; //<绑定的企业>
        public string bindMchId;
        public string bindTm;
        public string createUsr;
        public string bindCo; //绑定的企业名称
    }

    public Info info;

}

[System.Serializable]
public class ResultSearchApiAccount : ResultBase
{
    [System.Serializable]
    public class Info
    {
        public PageInfo pageInfo;  //<页面信息 分页查询的时候才会返回>
        public List<ApiAccountInfo> list;
    }

    public Info info;
}

[System.Serializable]
public class ResultSearchApi : ResultBase
{
    [System.Serializable]
    public class Info
    {
        public PageInfo pageInfo;   //<页面信息 分页查询的时候才会返回>
        public List<ApiInfo> list;
    }

    public Info info;
}

[System.Serializable]
public class ResultSearchApiPrice : ResultBase
{
    [System.Serializable]
    public class Info
    {
        public PageInfo pageInfo;   //<页面信息 分页查询的时候才会返回>
        public List<ApiPriceInfo> list;//接口价格信息
    }

    public Info info; //返回的data数据
}

/// <summary>
/// 用户账号信息
/// </summary>
[System.Serializable]
public class UserInfo
{
    public int id;

    public string ucode;	//  '登陆帐号，对手机用户而言就是手机号，管理员找系统管理员记录 对邮箱用户而言就是 email地址'; 
	public int type;			//'账户类型 1: 普通用户 2：管理员 3: 功能型账户 4: 应用型账户';
    public int isEmp;		//  YesNo COMMENT '是否为雇员账户', -- YesNo 是否雇员账户 Yes: 为雇用账户 其他：一般账户 
	public int isValid;		// YesNo COMMENT '是否有效', -- YesNo  是否有破  Yes 账户有效 Not：账户无效 e_reg_not 表示企业内部账号 其他账号无效 
	public int isAdmin;		//  YesNo COMMENT '是否管理员', -- YesNo 是否管理员, 1: 管理员 2: 非常理员 暂不启用 
	public int status;		// UsrStatus COMMENT '账户状态', -- UsrStatus 账户状态暂不启用 			

    public int coid; //   企业的ID
	public int pid; //   父ID
	public string phone;	//  手机号码 暂不启用，现用字段 ucode代替 
    public string name;	// 用户姓名 暂时保留使用uname 请跳出‘’用于区分uname
    public string pass;	//  登陆密码的 md5   密码前后分别需要加2个固定字符串分别为e_sys_prefix,e_sys_subfix
    public string roleid;//  角色集合 [1,2,3]
    public string imgurl;	//  头像
    public string imgFileName;	//头像名称

    public string createTm;//  创建时间 
    public string uptm;//  更改时间
    public string param1;	//   参数 用于存取个人的相机参数
    public string param2; //  param2
	public int createCoid;//  创建者所属单位id
	public string birthday; //<出生年月>
	public int sex;			//< 性别 male,female>
	/// <summary>
	/// Passed unchanged to BusinessWebMgr.DownloadTexture whenever it is not empty, so it must be a
	/// downloadable address.
	/// </summary>
	public string userPhoto;	//<用户头像 需要能够访问>
	public string userPhotoFileName;	//< 保留字段 头像名称 用于迁移的时候发现 重复的>
    public string wxAppOpenId;	//<保留字段>
    public string wxOpenId;	//<保留字段>
    public string appId;	//<当用户为企业时 记录APPID>
    public string appSecret;//<当用户为企业时 记录对应的密钥>
    public List<UserDataInfo> udList;	//保留字段 用户个人设置信息<集合>

    //  /*一下从外联表获取*/

    public string co;//< 企业mch_id 联表获取>
    public string roleName;//< 角色名称 联表获取>
    public string stsList;//< 员工状态列表 返回的时候不会写数据库>
}

[System.Serializable]
public class UserDataInfo
{

    public int id;
    public int uid;
    public int coid;			//< 0： 为企业共享数据 非0为个人数据>
	public int type;			//<用户个人设置内容分类索引 DataType>
	public int seqno;		//<序号 用户暂存文件的时候区分不同的文件使用>
    public int flag;			//<不同类型用途不同 暂时保留字段>
    public string keystr;	//<akey 分类下key的唯一值 用于个人数据查询使用>
    public string intval; //<存储int类型的值 使用时需要程序转换>
    public string longval; //<存储long类型的值 例如时间 使用时需要程序转换>
	public string strval;	//<存储一般的字符串信息 例如各种地址 结构数据采用json结构字符串保存>
	public string createTm;//<创建时间>
	public string uptm;	//<修改时间>
	public string param1;	//<参数1 如 枚举id 头像图片 放在了第二个文件字段的n_index字段中>
}

/// <summary>
/// Stored whole as Businesses.Instance.mCurrentLogin after login. The title bar reads phone,
/// userPhoto and ucode from info.uinfo.
/// </summary>
[System.Serializable]
public class ResultLoginUser:ResultBase
{
    [System.Serializable]
    public class Info
    {
        public string token_expire;
        public UserInfo uinfo;
        public string token;
    }

    public Info info;
}

[System.Serializable]
public class ResultSearchUser : ResultBase
{
    [System.Serializable]
    public class Info
    {
        public PageInfo pageInfo;   //<页面信息 分页查询的时候才会返回>
        public List<UserInfo> list; //<用户信息链表>
    }

    public Info info; //返回的data数据
}

//客户信息结构体 t_customer中结构
[System.Serializable]
public class CustomerInfo
{
    public int id;
    public int pid;
    public int uid;       //<相关账号 若为空表示客户维护的客户 没有归属>
    public string name;     //姓名
    public int coid;      //<所属的企业id 为0或者暂时没有用>
    public string providerCoid;//<需要客户信息维护的人員信息以 单字符逗号（，）的方式存取一个字符串 e_account表id类型的id相当于外键>
    public int type;      //<客户类型>
	public string roleId; //<角色id 存储相关角色以单字符逗号（，）的方式存取一个字符串 e_role_table的id类型id相当于外键>
	public int isValid;   //<账户是否有效 相当于账户是否开启>
	public int isAdmin;   //<是否为企业管理员账户 暂时保留>
	public int vipScore;  //<颗粒数 个人会员积分>
	public int vipLevel;  //<颗粒级别 个人会员特征表示>
    public string wxOpenId;// <微信扫码xpenId 暂时保留>
    public string wxAppOpenId;//<微信小程序的扫码状态使用>
    public string jsonInfo;	//<保留字段 需要存储的信息以json串的方式保存>
    public string phone; //<普通用户的电话 只有当用户为个人用户时才需要设置手机号 为0>
    public string opTm;//<t_customer中记录最后更新的时间 用于变更的时候刷新时间戳>

    //以下外联关系获取
    public string roleName;//<角色名称 外连接关系获取>
    public string co;     //<所属的企业mch_id 外连接关系获取>
    public string providerCo;//< 需要客户信息维护的企业机构信息>
    public UserInfo u; //<相关账号 若为空表示客户维护的客户>
}

[System.Serializable]
public class ResultSearchCustomer : ResultBase
{
    [System.Serializable]
    public class Info
    {
        public PageInfo pageInfo;   //<页面信息 分页查询的时候才会返回>
        public List<CustomerInfo> list;
    }

    public Info info; //返回的data数据
}

[System.Serializable]
public class CompanyInfo
{
    public int id;
    public int pid;
    public int createCoid; //<创建者所属单位id>
    public long registerCode;//<企业登记号 用户判别是否重复>
    public string taxCode;	//<企业税号>
    public int type;		//<企业类型> ProvServerKind
    public int status; //<CompanyStauts>
    public int licenceStatus; //<审核状态 CompanyLicenceStauts>
    public string name;//<公司名称>
    public string charger; //<负责人 公司法人>
    public string tel;	//<公司联系电话>
    public string bank;	//<公司账户所在的银行>
    public string bankAcc; //<公司账户>
    public string email;	//<公司抬头邮箱>
    public string addr;	//<公司地址>
    public int regionId;	//<城市区号>
    public string imgurl;	//<企业营业执照的照片路径>
    public string imgFileName; //<企业营业执照上传的照片原名称>
    public string addTm;//<记录创建的时间 时间格式：2021-12-12 12：12：12>
    public string expireTm;//<保留字段 暂时不使用>
    public string mark; //<保留字段 暂时不使用>
    public string jsonInfo; //<保留字段 暂不使用 可用用作机构设置的json类型保留字段>
    public string coRecList;//<保留字段 暂时不知道用途>
    public string keystr; //<公司的唯一主键 用于查询相关的信息>
    public string latitude;//<公司地址在百度地图中换算的经度>
    public string altitude; //<公司地址在百度地图中换算的维度>
	public string imgList;	//<企业证照 多张图片用@分割>
	public string feeType;	//<缴费类型 值为：auto 表示续费组订单 yesnot 表示免费 no 表示交费>
    public string freeExpire;//<免费有效期>
}

[System.Serializable]
public class ResultSearchCompany : ResultBase
{
    [System.Serializable]
    public class Info
    {
        public PageInfo pageInfo;   //<页面信息 分页查询的时候才会返回>
        public List<CompanyInfo> list;
    }

    public Info info; //返回的数据
}

[System.Serializable]
public class ResultNewOrder : ResultBase
{
    public string payurl;
    public string info;

    /// <summary>
    /// This OrderInfo and ResultSearchOrder.OrderInfo are separate nested types with the same name.
    /// Refer to each through its outer class.
    /// </summary>
    [System.Serializable]
    public class OrderInfo
    {
        public int id;
    }

    /// <summary>
    /// The new order's id arrives under "order", while payurl and info sit beside it at the top
    /// level.
    /// </summary>
    public OrderInfo order;
}

[System.Serializable]
public class ResultSearchOrder : ResultBase
{
    [System.Serializable]
    public class Info
    {
        public PageInfo pageInfo;   //<页面信息 分页查询的时候才会返回>
        public List<OrderInfo> list;
    }

    [System.Serializable]
    public class OrderInfo
    {
        public int id;
        public int status;
    }

    public Info info; //返回的数据
}
