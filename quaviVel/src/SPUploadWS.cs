using System.Configuration;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace quaviVel.SPUploadWS
{
	/// <summary>
	/// Proxy of the album web service, as a web reference generates it. Its URL is the appSettings
	/// value named after this class.
	/// </summary>
	[WebServiceBinding(Name="spuploaderwsSoap", Namespace="http://tempuri.org/")]
	public class spuploaderws : SoapHttpClientProtocol
	{
		private static string s_strUrlSetting;

		/// <summary>
		/// Reads the URL setting before the first proxy is made: under Mono, making a
		/// SoapHttpClientProtocol can switch the configuration system over to the web one, which
		/// no longer sees the program's appSettings.
		/// </summary>
		static spuploaderws()
		{
			s_strUrlSetting = ConfigurationManager.AppSettings["quaviVel.SPUploadWS.spuploaderws"];
		}

		public spuploaderws()
		{
			if (s_strUrlSetting != null)
			{
				this.Url = s_strUrlSetting;
			}
		}

		[SoapDocumentMethod("http://tempuri.org/CheckAccount")]
		public string CheckAccount(string strEmail, string strPassword, string strProgCode)
		{
			object[] results = this.Invoke("CheckAccount", new object[] {strEmail, strPassword, strProgCode});
			return ((string)(results[0]));
		}

		[SoapDocumentMethod("http://tempuri.org/GetAlbumNames")]
		public string GetAlbumNames(string strEmail, string strPassword)
		{
			object[] results = this.Invoke("GetAlbumNames", new object[] {strEmail, strPassword});
			return ((string)(results[0]));
		}

		[SoapDocumentMethod("http://tempuri.org/UploadFilePiece")]
		public string UploadFilePiece(string strEmail, string strPassword, string strAlbumName, string strPieceName, string strPieceData)
		{
			object[] results = this.Invoke("UploadFilePiece", new object[] {strEmail, strPassword, strAlbumName, strPieceName, strPieceData});
			return ((string)(results[0]));
		}
	}
}
