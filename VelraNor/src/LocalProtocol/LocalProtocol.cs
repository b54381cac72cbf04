/*
 * Defines two Jce-serialized structs for remembered login data: one record per account, and a
 * module holding auto-login fields plus a list of those records. Each class writes its fields
 * under fixed tags, numbered from 0 in declaration order. ReadFrom reads them back under the same
 * tags, so the two methods must change together. The login view model stores a serialized module
 * as Base64 in the application settings.
 */
using Wup.Jce;
using System.Collections.ObjectModel;


namespace VelraNor.LocalProtocol
{
    public class LocalLoginRecord : JceStruct
    {
        public string PhotoUrl { get; set; }
        public string UserAccout { get; set; }
        public string PassWord { get; set; }

        /// <summary>
        /// Each Read passes the current property value with the required flag false. Tags 0, 1 and
        /// 2 here must stay in step with WriteTo.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            PhotoUrl = _is.Read(PhotoUrl, 0, false);
            UserAccout = _is.Read(UserAccout, 1, false);
            PassWord = _is.Read(PassWord, 2, false);
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(PhotoUrl, 0);
            _os.Write(UserAccout, 1);
            _os.Write(PassWord, 2);
        }
    }

    public class LocalLoginModule : JceStruct
    {
        /// <summary>
        /// A newly constructed module has AutoLogin true and empty strings, but vItems has no
        /// initializer and starts null, which the history code checks before use.
        /// </summary>
        public bool AutoLogin { get; set; } = true;
        public ulong AutoLoginUid { get; set; }

        public string LoginType { get; set; } = "";     // NormalLogin 常规登录，HuYa直播、QQ、ThirdWeibo微博、WeiXin微信
        public string ThirdNickName { get; set; } = "";
        public string ThirdGender { get; set; } = "";
        public string ThirdLogoUrl { get; set; } = "";

        public ObservableCollection<LocalLoginRecord> vItems{ get; set; }

        public override void ReadFrom(JceInputStream _is)
        {
            AutoLogin = _is.Read(AutoLogin, 0, false);
            AutoLoginUid = _is.Read(AutoLoginUid, 1, false);
            LoginType = _is.Read(LoginType, 2, false);
            ThirdNickName = _is.Read(ThirdNickName, 3, false);
            ThirdGender = _is.Read(ThirdGender, 4, false);
            ThirdLogoUrl = _is.Read(ThirdLogoUrl, 5, false);
            // The existing vItems instance is handed to Read and the result is cast back to the
            // collection type. Tag 6 must match the one WriteTo uses.
            vItems = (ObservableCollection<LocalLoginRecord>) _is.Read(vItems, 6, false);
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(AutoLogin, 0);
            _os.Write(AutoLoginUid, 1);
            _os.Write(LoginType, 2);
            _os.Write(ThirdNickName, 3);
            _os.Write(ThirdGender, 4);
            _os.Write(ThirdLogoUrl, 5);
            _os.Write(vItems, 6);
        }
    }
}
