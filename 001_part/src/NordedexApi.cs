/*
 * Sends every product-data call as one form POST to a single URL. Each public method names its
 * funtype and packs its arguments with getJson, and u_Api starts OnPost on curthread. OnPost hands
 * the callback either the UTF-8 reply text or "ERROR". Because the one instance shares curthread,
 * the host of each call is set by the getInstance call made just before it.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// 商品数据接口（配置、衣服、搭配、背景、鞋子、头像）
/// 这个工具类是运行在U3D自带的协程里的，请求在getInstance给的MonoBehaviour上执行，没给时在ConstantMgr上执行
/// Each call is a form POST of funtype and value (the JSON of its arguments) to uposturl; the reply
/// text goes to the callback, or "ERROR" when the request fails.
/// </summary>
public class NordedexApi
{
    //默认执行协程的MonoBehaviour
    private static MonoBehaviour thread = null;
    //这个类的实例
    public static NordedexApi instance = null;
    //本次请求执行协程的MonoBehaviour
    private MonoBehaviour curthread = null;

    /// <summary>
    /// Built from ConstantMgr.domain when the instance is first made; getconfig replaces it with
    /// the config's uposturl.
    /// </summary>
    public string uposturl = ConstantMgr.domain + "/dataapi/nordedex";//正式地址

    //获取NordedexApi类的实例（单例）
    public static NordedexApi getInstance(MonoBehaviour mono = null)
    {
        if (instance == null)
        {
            instance = new NordedexApi();
        }

        // curthread is overwritten on every call, so a MonoBehaviour passed once does not stick: a
        // later getInstance() without an argument switches back to the cached default. If the
        // chosen host is deactivated or destroyed, Unity stops its coroutines and the callback
        // never runs.
        if (mono != null)
        {
            instance.curthread = mono;
        }
        else
        {
            //判断执行协程的MonoBehaviour是否为空
            if (thread == null)
            {
                thread = FindObjMgr.getConstantMgr();
            }
            instance.curthread = thread;
        }

        return instance;
    }

    public void getConfig(Action<string> result)
    {
        u_Api("getConfig", "{}", result);
    }

    public void clothesData(string sex, int page, string tagid, Action<string> result)
    {
        // page is an int and goes in as a bare number; for example ("1", 2, "5") gives
        // {"sex":"1","page":2,"tagid":"5"}.
        u_Api("clothesData", getJson(new string[] { "sex", "page", "tagid" }, sex, page, tagid), result);
    }

    public void Search(string sex, int page, string key, Action<string> result)
    {
        u_Api("Search", getJson(new string[] { "sex", "page", "key" }, sex, page, key), result);
    }

    public void clothesType(string version, Action<string> result)
    {
        u_Api("clothesType", getJson(new string[] { "version" }, version), result);
    }

    public void getSkuInfo(string skuid, string itemno, Action<string> result)
    {
        u_Api("getSkuInfo", getJson(new string[] { "skuid", "itemno" }, skuid, itemno), result);
    }

    public void getFirstClothMatch(string sex, Action<string> result)
    {
        u_Api("getFirstClothMatch", getJson(new string[] { "sex" }, sex), result);
    }

    public void matchData(string sex, int page, int pagesize, Action<string> result)
    {
        u_Api("matchData", getJson(new string[] { "sex", "page", "pagesize" }, sex, page, pagesize), result);
    }

    public void getMatchData(string sex, string match_ids, Action<string> result)
    {
        u_Api("getMatchData", getJson(new string[] { "sex", "match_ids" }, sex, match_ids), result);
    }

    /// <summary>
    /// ids is the JSON of matchdataByIds ({"matchidsData":[...]}), sent as a string.
    /// </summary>
    public void getMatchDataByIds(string sex, string ids, Action<string> result)
    {
        // ids is already JSON but passes as a string, so it is quoted and escaped once more:
        // {"matchidsData":["a"]} arrives inside value as "{\"matchidsData\":[\"a\"]}".
        u_Api("getMatchDataByIds", getJson(new string[] { "sex", "ids" }, sex, ids), result);
    }

    public void getmatchsByitemno(string sex, string itemno, Action<string> result)
    {
        u_Api("getmatchsByitemno", getJson(new string[] { "sex", "itemno" }, sex, itemno), result);
    }

    public void getBgInfo(Action<string> result)
    {
        u_Api("getBgInfo", "{}", result);
    }

    public void getShoesInfo(string sex, Action<string> result)
    {
        u_Api("getShoesInfo", getJson(new string[] { "sex" }, sex), result);
    }

    public void getHeadMapInfo(string sex, Action<string> result)
    {
        u_Api("getHeadMapInfo", getJson(new string[] { "sex" }, sex), result);
    }

    public void clothesDataforserver(string sex, int page, string tagid, Action<string> result)
    {
        u_Api("clothesDataforserver", getJson(new string[] { "sex", "page", "tagid" }, sex, page, tagid), result);
    }

    public void getPdByProductCodeSix(string itemno, Action<string> result)
    {
        u_Api("getPdByProductCodeSix", getJson(new string[] { "itemno" }, itemno), result);
    }

    public void updateprice(string sex, string itemno, string price, Action<string> result)
    {
        // price is text, so it is quoted like the other fields rather than sent as a number.
        u_Api("updateprice", getJson(new string[] { "sex", "itemno", "price" }, sex, itemno, price), result);
    }

    private void u_Api(string type, string value, Action<string> result)
    {
        curthread.StartCoroutine(OnPost(type, value, result));
    }

    /// <summary>
    /// On a network or HTTP error the callback receives the literal "ERROR" instead of a body.
    /// </summary>
    IEnumerator OnPost(string type, string value, Action<string> result)
    {
        //post
        WWWForm form = new WWWForm();
        form.AddField("funtype", type);
        form.AddField("value", value);
        // uposturl is read when the request starts, so replacing it affects only later calls.
        string url = uposturl;
        WWW www = new WWW(url, form);//实例化WWW类
        yield return www;//开始请求WWW
        // Any non-null error, an HTTP error status included, replaces the body with "ERROR", so a
        // callback cannot tell a failed call from a server that replies with that exact text.
        if (www.error != null)
        {
            //如果请求返回的是错误信息
            if (result != null)
            {
                result("ERROR");
            }

            Debug.LogError("php请求错误:" + www.error + "  type:" + type + " uposturl:" + url);
        }
        else
        {
            //请求成功
            byte[] responseData = www.bytes;
            string returnData = Encoding.UTF8.GetString(responseData);

            if (result != null)
            {
                result(returnData);
            }
        }
        // Dispose runs on both paths, but only after the callback returns; an exception thrown
        // inside the callback ends the coroutine before this line.
        www.Dispose();
    }

    /// <summary>
    /// Strings are quoted and escaped, numbers written as they are.
    /// </summary>
    private static string getJson(string[] keys, params object[] values)
    {
        StringBuilder json = new StringBuilder("{");
        // keys and values pair by index, so values needs at least as many entries as keys.
        for (int i = 0; i < keys.Length; i++)
        {
            if (i > 0)
            {
                json.Append(",");
            }
            json.Append("\"").Append(keys[i]).Append("\":");
            // Only int is written bare; a float, long or bool takes the string branch and is
            // quoted, so true becomes "True".
            if (values[i] is int)
            {
                json.Append(values[i]);
            }
            else
            {
                string str = values[i] == null ? string.Empty : values[i].ToString();
                // Backslashes are doubled first, so the backslashes added before quotes are not
                // doubled again; a null value becomes "".
                json.Append("\"").Append(str.Replace("\\", "\\\\").Replace("\"", "\\\"")).Append("\"");
            }
        }
        json.Append("}");
        return json.ToString();
    }
}
