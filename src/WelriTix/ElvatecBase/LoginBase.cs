/*
 * Parses the login response by reading result, resultmsg and isgotologin from elvatec/resultinfo.
 * It sets Result to 0 on success, -1 when result is 0, and -2 with a fixed message when parsing
 * throws. ParseXml returns null on every path, so the outcome is carried only in Result, Resultmsg
 * and Isgotologin. A null document returns null and leaves Result unchanged. GetDownUrl supplies
 * the login address from ConstString.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Windows;
using Performance;
using WelriTix.Page;

namespace WelriTix.ElvatecBase
{
    /// <summary>
    /// 登录后台，获取plat和uid
    /// </summary>
   public class LoginBase :Performance.ElvatecBase<ElvatecBaseItem>
    {
       public int Pid { get; private set; }

       public string PhoneName { get; private set; }
       public string ForumId { get; private set; }
       public string TopicCount { get; private set; }
       public int Ppid { get; private set; }
       public string MinPrice { get; private set; }
       public string MaxPrice { get; private set; }

       public string ImgUrl { get; private set; }
       public string Price { get; private set; }
       public int Isopenad { get; private set; }

       /// <summary>
       /// 解析XML
       /// </summary>
       /// <param name="xdoc"></param>
       /// <returns></returns>
       public override List<object> ParseXml(XDocument xdoc)
       {
           try
           {
               if (xdoc == null)
               {
                   return null;
               }
               int result = int.Parse(xdoc.Element("elvatec").Element("resultinfo").Attribute("result").Value);
               // Resultmsg and Isgotologin are stored before the result check, so they are also
               // available when the server reports failure.
               this.Resultmsg = xdoc.Element("elvatec").Element("resultinfo").Attribute("resultmsg").Value;
               this.Isgotologin = int.Parse(xdoc.Element("elvatec").Element("resultinfo").Attribute("isgotologin").Value);
               if (result == 0) // result为0 表示异常
               {
                   base.Result = -1; //标示异常
                   return null;
               }
               base.Result = 0; //标示成功
               return null;
           }

           catch (Exception)
           {
               Resultmsg = "解析xml异常";
               // A missing element or attribute gives a null reference, and a non-numeric value
               // makes int.Parse throw. Both end here.
               this.Result = -2; //标示数据转换异常
               return null;
           }
       }

       public override string GetDownUrl(int p, string key)
       {
           // Both p and key are ignored; the address depends only on the Login page type.
           var url = MicroGrid.ConstString.GetFullString(MicroGrid.PageType.Login);
           return url;
       }
       public override string ToString()
       {
           return "LoginBase";
       }

    }
}
