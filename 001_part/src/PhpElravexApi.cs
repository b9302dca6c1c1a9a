/*
 * Builds JSON payloads from the current user, body and version state and posts them as form fields
 * to one PHP URL, each request running in a coroutine. Each public sender picks an operation name
 * and hands it, with a JSON string, to elravex_Api, or to elravex_Api_test for FaceGen. That
 * helper starts a coroutine on the shared static MonoBehaviour, which posts "funtype" and "value"
 * to mposturl and gives the UTF-8 decoded reply to the callback. The getJson_ methods build the
 * value strings that callers pass into the senders. getInstance must run before any sender so that
 * the static coroutine host is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

	/// <summary>
	/// 接口测试工具类
	/// 这个工具类是运行在U3D自带的协程里的
	/// 所以在用这个类之前你得在你的U3D场景里创建一个空的GameObject用来启动协程
	/// </summary>
	public class PhpElravexApi
	{
		//用来执行协程的MonoBehaviour
		private static MonoBehaviour thread = null;
		//这个类的实例
		public static PhpElravexApi instance = null;

		//试穿请求的地址

		public string mposturl = ConstantMgr.domain + "/dataapi/ios";//正式地址

		//获取PhpElravexApi类的实例（单例）
		public static PhpElravexApi getInstance()
		{
            // Lazy singleton: the first call creates the object and later calls return the same
            // one. Reading the public instance field directly skips this method and the thread
            // setup below, so a sender would then call StartCoroutine on a null host.
            if (instance == null)
            {
				instance = new PhpElravexApi();
			}
			//判断执行协程的MonoBehaviour是否为空
			if (thread == null)
			{
				//初始化MonoBehaviour
				thread = FindObjMgr.getConstantMgr();
			}

			return instance;
		}

		public void FaceGen(string json)
		{
			// FaceGen is the only sender that goes through the _test path, which logs both the
			// reply and any error with Debug.LogError. The empty delegate then receives the
			// decoded reply and discards it.
			elravex_Api_test(thread, "FaceGen", json, delegate (string result) { });
			
		}

		public void ClothScan(string json)
		{
			// The reply is decoded and passed to an empty lambda, so nothing reaches the caller. A
			// failed request is only logged.
			elravex_Api(thread, "ClothScan", json, (string result) => { });

		}

		public void MatchScan(string json)
		{
			elravex_Api(thread, "MatchScan", json, (string result) => { });

		}

		public void BuyRecord(string json)
		{
			elravex_Api(thread, "BuyRecord", json, (string result) => { });

		}

		/// <summary>
		/// This and GoodsInfo are the only senders that pass the backend reply back to their caller.
		/// The others drop it in an empty lambda.
		/// </summary>
		public void MatchCollectRecord(string json,Action<string> result)
		{
			// The caller's result is invoked only after a successful request. On a network or HTTP
			// error OnPost logs and never calls it, so the caller gets no callback at all.
			elravex_Api(thread, "MatchCollectRecord", json, result);
		}

		public void GoodsInfo(string json, Action<string> result)
		{
			elravex_Api(thread, "GoodsInfo", json, result);
		}

		public void FitRecord(string json)
		{
			elravex_Api(thread, "FitRecord", json, (string result) => { });
		}

		public void BodyRecord()
		{
			// The payload is built here from current state rather than passed in, so the stature
			// sent is whatever BodyUIManager reports at the moment of the call.
			string json = getJson_BodyRecord();

			elravex_Api(thread, "BodyRecord", json, (string result) => { });
		}

		public void BodyDataRecord()
		{
			string json = getJson_BodyRecord();

			// This sends the same payload as BodyRecord; only funtype differs, so the backend
			// tells the two apart by operation name alone.
			elravex_Api(thread, "BodyDataRecord", json, (string result) => { });
		}

		public void FitShare(string json)
		{
			elravex_Api(thread, "FitShare", json, (string result) => { });
		}

		public void MatchShare(string json)
		{
			elravex_Api(thread, "MatchShare", json, (string result) => { });
		}

		public void Match4D(string json)
		{
			elravex_Api(thread, "Match4D", json, (string result) => { });
		}


		public void SignIn()
		{

			// SignIn and FirstSignIn share this payload, which adds mainscene.deviceModel to the
			// identity fields; the two are separated only by funtype.
			string json = getJson_SignIn();

			elravex_Api(thread, "SignIn", json, (string result) => { });
			
		}

		public void FirstSignIn()
		{
			string json = getJson_SignIn();

			elravex_Api(thread, "FirstSignIn", json, (string result) => { });

		}

		public void ErrorRecord(string json)
		{
			elravex_Api(thread, "ErrorRecord", json, (string result) => { });
		}

		private void elravex_Api(MonoBehaviour thread, string type, string value, Action<string> result)
		{
			// The coroutine runs on the MonoBehaviour passed in, so it stops if that object's
			// GameObject is deactivated or destroyed. The request is asynchronous and this method
			// returns at once.
			thread.StartCoroutine(OnPost(type, value, result));
		}

		/// <summary>
		/// This is an alternative post path that uses UnityWebRequest; elravex_Api starts OnPost
		/// instead. It logs type and url on failure and reads the reply from downloadHandler.text
		/// rather than decoding the bytes itself.
		/// </summary>
		IEnumerator OnPost_2021(string type, string value, Action<string> result)
		{
			//post
			WWWForm form = new WWWForm();
			form.AddField("funtype", type);
			form.AddField("value", value);
			string url = mposturl;
			UnityWebRequest uwr = UnityWebRequest.Post(url, form);//实例化WWW类
			yield return uwr.SendWebRequest();//开始请求WWW
			// isNetworkError covers transport failures such as no connection, and isHttpError
			// covers response codes of 400 and above. A 500 reply is therefore logged and not
			// passed on.
			if (uwr.isNetworkError || uwr.isHttpError)
			{
				//如果请求返回的是错误信息
				Debug.LogError("php请求错误: 代码为" + uwr.error + "  type:" + type + "  url:" + url);
			}
			else
			{
				//请求成功

				//www将返回数据转化为字符串
				string returnData = uwr.downloadHandler.text;
				if (result != null)
				{
					//www.text也就是返回回来的值                
					result(returnData);
				}
			}
			// Dispose runs after both branches because the coroutine reaches this line either way,
			// releasing the request's native resources.
			uwr.Dispose();
		}

		IEnumerator OnPost(string type, string value, Action<string> result)
		{
			//post
			WWWForm form = new WWWForm();
			// The form goes in the POST body: funtype carries the operation name and value carries
			// the JSON string, which is the same pair every path in this class sends.
			form.AddField("funtype", type);
			form.AddField("value", value);
			string url = mposturl;
			WWW www = new WWW(url, form);//实例化WWW类
			yield return www;//开始请求WWW
			// WWW reports any failure through a non-null error string; in that case result is
			// never called.
			if (www.error != null)
			{
				//如果请求返回的是错误信息

				Debug.LogError("php请求错误: 代码为" + www.error);
				Debug.LogError("url:" + url);
			}
			else
			{
				//请求成功

				//www将返回数据转化为字符串
				byte[] responseData = www.bytes;
				// The raw bytes are decoded as UTF-8 explicitly, whatever the response headers
				// say.
				string returnData = System.Text.Encoding.UTF8.GetString(responseData, 0, responseData.Length);

				//www.text也就是返回回来的值                
				result(returnData);
			}
		}

		private void elravex_Api_test(MonoBehaviour thread, string type, string value, Action<string> result)
		{
			thread.StartCoroutine(OnPost_test(type, value, result));
		}

		IEnumerator OnPost_test(string type, string value, Action<string> result)
		{
			//post
			WWWForm form = new WWWForm();
			form.AddField("funtype", type);
			form.AddField("value", value);
			WWW www = new WWW(mposturl, form);//实例化WWW类
			yield return www;//开始请求WWW

			if (www.error != null)
			{
				Debug.LogError("OnPost_test>>>>>>>>>>>>>>www.error:" + www.error);
				//如果请求返回的是错误信息
				Debug.LogError("php请求错误: 代码为" + www.error);
				Debug.LogError("mposturl:" + mposturl);
			}
			else
			{
				// The reply is logged at error level even on success, so it shows up in consoles
				// filtered to errors.
				Debug.LogError("OnPost_test>>>>>>>>>>www.text:" + www.text);
				//请求成功

				//www将返回数据转化为字符串
				byte[] responseData = www.bytes;
				string returnData = System.Text.Encoding.UTF8.GetString(responseData, 0, responseData.Length);

				//www.text也就是返回回来的值                
				result(returnData);
			}

		}

		/// <summary>
		/// position defaults to empty, so a call without it produces "position":"". Caller-supplied
		/// text goes through myTools.jsonEscape, while the identity, platform and version fields
		/// are concatenated as they stand.
		/// </summary>
		public string getJson_ClothScan(string itemno,string position = "")
		{
			string json;

			//调用的接口是 "success":"4006"
			//后端增加了 platform 区分是Android 、 iOS  , version 版本 2016.4.1.76-hgFSmRe
			json = "{ \"guid\":\"" + U3DClient.myID + "\",\"sex\":\"" + GlobalData.SEX + "\",\"username\":\"" + UserInfo.uniq_user_name + "\",\"itemno\":\"" + myTools.jsonEscape(itemno) + "\",\"platform\":\"" + ConstantMgr.G_Platform + "\",\"version\":\"" + ConstantMgr.curVersion + "\",\"position\":\"" + myTools.jsonEscape(position) + "\"}";//2 为女
			
			return json;
		}

		public string getJson_MatchScan(string match_ids)
		{

			string json;

			//调用的接口是 "success":"4007"
			json = "{\"guid\":\"" + U3DClient.myID + "\",\"sex\":\"" + GlobalData.SEX + "\",\"username\":\"" + UserInfo.uniq_user_name + "\",\"match_ids\":\"" + myTools.jsonEscape(match_ids) + "\",\"platform\":\"" + ConstantMgr.G_Platform + "\",\"version\":\"" + ConstantMgr.curVersion + "\"}";//2 为女
			
			return json;
		}


		/// <summary>
		/// stature is fetched from BodyUIManager when the string is built, so body changes made
		/// after building but before sending are not reflected.
		/// </summary>
		public string getJson_BuyRecord(string itemno, string color, string size, string position)
		{

			string json;

			//调用的接口是 "success":"4008"
            //后端增加了 platform 区分是Android 、 iOS  , version 版本 2016.4.1.76-hgFSmRe
            json = "{\"guid\":\"" + U3DClient.myID + "\",\"sex\":\"" + GlobalData.SEX + "\",\"username\":\"" + UserInfo.uniq_user_name + "\",\"itemno\":\"" + myTools.jsonEscape(itemno) + "\",\"color\":\"" + myTools.jsonEscape(color) + "\",\"size\":\"" + myTools.jsonEscape(size) + "\",\"position\":\"" + myTools.jsonEscape(position) +
			"\",\"stature\":\"" + BodyUIManager.getInstance().getBodydata_sql() + "\",\"platform\":\"" + ConstantMgr.G_Platform + "\",\"version\":\"" + ConstantMgr.curVersion + "\"}";//2 为女
			
			return json;
		}


		public string getJson_MatchCollectRecord2020(int type)
		{

			string json = "";

			// The key comes from concatenation: "matchcollect" + 0 gives "matchcollect0", which
			// fills fcollect_match, and "matchcollect1" fills mcollect_match.
			string matchcollect0 = PlayerPrefs.GetString("matchcollect" + 0);
			string matchcollect1 = PlayerPrefs.GetString("matchcollect" + 1);

			if (matchcollect0 == null)
				matchcollect0 = string.Empty;

			if (matchcollect1 == null)
				matchcollect1 = string.Empty;

			//调用的接口是 "success":"4010"
			json = "{\"guid\":\"" + U3DClient.myID + "\",\"sex\":\"" + GlobalData.SEX + "\",\"username\":\"" + UserInfo.uniq_user_name + "\",\"type\":\"" + type + "\",\"fcollect_match\":\"" + matchcollect0 +
			"\",\"mcollect_match\":\"" + matchcollect1 + "\",\"platform\":\"" + ConstantMgr.G_Platform + "\",\"version\":\"" + ConstantMgr.curVersion + "\"}";//2 为女

			return json;
		}

		/// <summary>
		/// This reads the two collections from Global.MatchCollectData instead of PlayerPrefs:
		/// index 0 fills fcollect_match and index 1 fills mcollect_match. The array needs at least
		/// two entries, or the indexing throws. The int type is written inside quotes, so type 2
		/// gives "type":"2".
		/// </summary>
		public string getJson_MatchCollectRecord(int type)
		{

			string json = "";

			//调用的接口是 "success":"4010"
			json = "{\"guid\":\"" + U3DClient.myID + "\",\"sex\":\"" + GlobalData.SEX + "\",\"username\":\"" + UserInfo.uniq_user_name + "\",\"type\":\"" + type + "\",\"fcollect_match\":\"" +
			Global.MatchCollectData[0] + "\",\"mcollect_match\":\"" + Global.MatchCollectData[1] + "\",\"platform\":\"" + ConstantMgr.G_Platform + "\",\"version\":\"" + ConstantMgr.curVersion + "\"}";//2 为女

			return json;
		}

		public string getJson_FitRecord(string itemno, string color, string size)
		{

			string json;

			//调用的接口是4011
            //后端增加了 platform 区分是Android 、 iOS  , version 版本 2016.4.1.76-hgFSmRe
            json = "{\"guid\":\"" + U3DClient.myID + "\",\"sex\":\"" + GlobalData.SEX + "\",\"username\":\"" + UserInfo.uniq_user_name + "\",\"itemno\":\"" + myTools.jsonEscape(itemno) + "\",\"color\":\"" + myTools.jsonEscape(color) + "\",\"size\":\"" + myTools.jsonEscape(size) +
			"\",\"stature\":\"" + BodyUIManager.getInstance().getBodydata_sql() + "\",\"platform\":\"" + ConstantMgr.G_Platform + "\",\"version\":\"" + ConstantMgr.curVersion + "\"}";//2 为女

			return json;
		}

		public string getJson_BodyRecord()
		{
            //4005
            string json = "{\"guid\":\"" + U3DClient.myID + "\",\"sex\":\"" + GlobalData.SEX + "\",\"username\":\"" + UserInfo.uniq_user_name + "\",\"stature\":\"" + BodyUIManager.getInstance().getBodydata_sql() + "\",\"platform\":\"" + ConstantMgr.G_Platform + "\",\"version\":\"" + ConstantMgr.curVersion + "\"}";//2 为女

			return json;
		}

		/// <summary>
		/// platform carries ConstantMgr.G_Platform, while platform_share carries the caller's
		/// escaped share target; the two keys are separate.
		/// </summary>
		public string getJson_FitShare(string clothesinfo, string platform_share)
		{

			string json;

			//调用的接口是 4012
			json = "{\"guid\":\"" + U3DClient.myID + "\",\"sex\":\"" + GlobalData.SEX + "\",\"username\":\"" + UserInfo.uniq_user_name + "\",\"clothesinfo\":\"" + myTools.jsonEscape(clothesinfo) +
			"\",\"stature\":\"" + BodyUIManager.getInstance().getBodydata_sql() + "\",\"platform\":\"" + ConstantMgr.G_Platform + "\",\"platform_share\":\"" + myTools.jsonEscape(platform_share) + "\",\"version\":\"" + ConstantMgr.curVersion + "\"}";//2 为女

			return json;
		}

		public string getJson_MatchShare(string match_ids, string platform_share)
		{

			string json;

			//调用的接口是 "success":"4013"
			json = "{\"guid\":\"" + U3DClient.myID + "\",\"sex\":\"" + GlobalData.SEX + "\",\"username\":\"" + UserInfo.uniq_user_name + "\",\"match_ids\":\"" + myTools.jsonEscape(match_ids) +
			"\",\"stature\":\"" + BodyUIManager.getInstance().getBodydata_sql() + "\",\"platform\":\"" + ConstantMgr.G_Platform + "\",\"platform_share\":\"" + myTools.jsonEscape(platform_share) + "\",\"version\":\"" + ConstantMgr.curVersion + "\"}";//2 为女

			return json;
		}

		public string getJson_Match4D(string match_ids)
		{

			string json;

			// 4015 记录

			json = "{\"guid\":\"" + U3DClient.myID + "\",\"sex\":\"" + GlobalData.SEX + "\",\"username\":\"" + UserInfo.uniq_user_name + "\",\"match_ids\":\"" + myTools.jsonEscape(match_ids) + "\",\"platform\":\"" + ConstantMgr.G_Platform + "\",\"version\":\"" + ConstantMgr.curVersion + "\"}";//2 为女

			return json;
		}

		public string getJson_SignIn()
		{
			//4001 签到
			string json = "{\"guid\":\"" + U3DClient.myID + "\",\"sex\":\"" + GlobalData.SEX + "\",\"username\":\"" + UserInfo.uniq_user_name + "\",\"platform\":\"" + ConstantMgr.G_Platform + "\",\"version\":\"" + ConstantMgr.curVersion + "\",\"devicemodel\":\"" + mainscene.deviceModel + "\"}";//2 为女

			return json;
		}

		public string getJson_ErrorRecord(string info)
		{

			string json = "{\"guid\":\"" + U3DClient.myID + "\",\"sex\":\"" + GlobalData.SEX + "\",\"username\":\"" + UserInfo.uniq_user_name + "\",\"info\":\"" + myTools.jsonEscape(info) + "\",\"platform\":\"" + ConstantMgr.G_Platform + "\",\"version\":\"" + ConstantMgr.curVersion + "\"}";//2 为女

			return json;
		}

		/// <summary>
		/// hairid and skinid are ints written inside quotes, so hairid 3 and skinid 1 give
		/// "hairid":"3","skinid":"1".
		/// </summary>
		public string getJson_FaceGen(string facename, string morph, int hairid,int skinid, string position)
		{

			string json = "{\"guid\":\"" + U3DClient.myID + "\",\"sex\":\"" + GlobalData.SEX + "\",\"username\":\"" + UserInfo.uniq_user_name + "\",\"facename\":\"" + myTools.jsonEscape(facename) +
			"\",\"morph\":\"" + myTools.jsonEscape(morph) + "\",\"hairid\":\"" + hairid + "\",\"skinid\":\"" + skinid + "\",\"position\":\"" + myTools.jsonEscape(position) + "\",\"stature\":\"" + BodyUIManager.getInstance().getBodydata_sql() + "\",\"platform\":\"" + ConstantMgr.G_Platform + "\",\"version\":\"" + ConstantMgr.curVersion + "\"}";//2 为女

			return json;
		}

	}
