/*
 * Holds integer payment-type codes as constants: -1 and 0 through 13 for general and carrier
 * billing paths, and 100 through 116 for per-channel billing SDKs. The class derives from
 * MonoBehaviour but declares only constants, so nothing in it runs.
 */
using UnityEngine;

public class PayTypeDef : MonoBehaviour
{
	/// <summary>
	/// Being const, each value is compiled into any code that reads it, so changing a number
	/// requires rebuilding that code.
	/// </summary>
	public const int PAY_TYPE_Free   = -1;
	public const int PAY_TYPE_NOFEE   = 0;  //免计费数据接口
	public const int PAY_TYPE_QPAY    = 1; // 预留
	public const int PAY_TYPE_MM      = 2; //Mmbilling短代计费
	public const int PAY_TYPE_CMGAME  = 3; //中国移动游戏基地短代计费
	public const int PAY_TYPE_UNI     = 4; //联通短代计费
	public const int PAY_TYPE_UNIWo   = 5; //联通沃商店常态化接入
	public const int PAY_TYPE_CTEStore   = 6; //电信e支付常态化接入
	public const int PAY_TYPE_Egame   = 7; //电信全网合作代管
	/// <summary>
	/// Codes 8 and 12 are not assigned, so the first range is not contiguous.
	/// </summary>
	public const int PAY_TYPE_Telecom = 9; //电信短代计费
	public const int PAY_TYPE_AliPay  = 10;//支付宝支付接口
	public const int PAY_TYPE_WXPay   = 11; //微信支付接口
	public const int PAY_TYPE_NetPay  = 13; //通用网关支付接口

	/*
	 * 渠道类型的支付方式
	 */
	public const int PAY_TYPE_Amigo	 = 100; //金立计费SDK接口
	/// <summary>
	/// Together with the 100 above, the channel codes run without gaps from 100 to 116.
	/// </summary>
	public const int PAY_TYPE_Duoku	 = 101; //多酷计费SDK接口
	public const int PAY_TYPE_Kugou	 = 102;	//酷狗计费SDK接口
	public const int PAY_TYPE_360	 = 103; //360计费SDK接口
	public const int PAY_TYPE_OPPO	 = 104; //OPPO计费SDK接口
	public const int PAY_TYPE_Anzhi   = 105; //安智计费SDK接口
	public const int PAY_TYPE_Mi      = 106; //小米计费SDK接口
	public const int PAY_TYPE_Vivo    = 107; //vivo计费SDK接口
	public const int PAY_TYPE_MiWeChat =108; //微信支付(兼容小米)
	public const int PAY_TYPE_Meizu    = 109;
	public const int PAY_TYPE_UC		 = 110; //UC计费SDK接口
	public const int PAY_TYPE_Midas	 = 111; //Midas计费SDK接口
	public const int PAY_TYPE_GooglePlay = 112;
	public const int PAY_TYPE_Huawei		= 113; //华为计费SDK接口
	public const int PAY_TYPE_YSDK		= 114; //官方YSDK计费SDK接口
	public const int PAY_TYPE_COOLPAD	= 115; //酷派计费SDK接口
	public const int PAY_TYPE_AliGame	= 116; //阿里计费SDK接口
}
