using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Firebase.RemoteConfig;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    private enum Type
    {
        NONE,
        ADS
    };

    private const string LINK_FULL_IMAGE = "LinkFullImage";
    private const string GAME_NAME = "GameName";
    private const string NUMBER_SHOW_ADS = "NumberShowAds";
    private const string LINK_STORE = "LinkStore";

    private static AdsManager _instance = null;
    private BannerView _bannerView;
    private InterstitialAd _interstitial;
    private InhouseAdsModel _inhouseAdsModel;
    private Texture2D _textureFullImage;
    private bool _isDownloaded;
    private bool _bAllowShowAds = true;

    public static AdsManager GetInstance()
    {
        if (_instance == null)
        {
            GameObject gameObject = new GameObject("AdsManager");
            _instance = gameObject.AddComponent<AdsManager>();
            DontDestroyOnLoad(gameObject);
        }
        return _instance;
    }

    public bool AllowShowAds
    {
        set{
            _bAllowShowAds = value;
        }
    }

    public Texture2D TextureFullImage{
        get{
            return _textureFullImage;
        }
    }

    private void Awake()
    {
        SerDefaultConfig();
        //Load Inhouse Ads
        _inhouseAdsModel = LoadInhouseAdsModel();
        if (_inhouseAdsModel == null)
        {
            _inhouseAdsModel = new InhouseAdsModel();
            _inhouseAdsModel.LastDay = DateTime.UtcNow.ToString();
            _inhouseAdsModel.Reset();
            StartCoroutine("IsFectchFinish");
        }
        else
        {
            CheckRequestInhouseAds();
            LoadFullImage(_inhouseAdsModel.FullImgName);
        }

        //Load Ads
        //Ads Gooogle
        _bAllowShowAds = !PlayerPrefs.HasKey(Constant.IsRemoveAds);
        RequestBanner();
        InitFullBanner();
    }

    private void SerDefaultConfig()
    {
        Dictionary<string, object> defaults = new Dictionary<string, object>();
        defaults.Add(LINK_FULL_IMAGE, string.Empty);
        defaults.Add(GAME_NAME, string.Empty);
        defaults.Add(NUMBER_SHOW_ADS, "0");
        defaults.Add(LINK_STORE, string.Empty);
        FirebaseRemoteConfig.SetDefaults(defaults);

    }

    private IEnumerator IsFectchFinish()
    {
        FirebaseRemoteConfig.FetchAsync();
        while (true)
        {
            if (FirebaseRemoteConfig.ActivateFetched())
            {                
                _inhouseAdsModel.LinkFullImage = FirebaseRemoteConfig.GetValue(LINK_FULL_IMAGE).StringValue;
                _inhouseAdsModel.GameName = FirebaseRemoteConfig.GetValue(GAME_NAME).StringValue;
                _inhouseAdsModel.LinkStore = FirebaseRemoteConfig.GetValue(LINK_STORE).StringValue;
                _inhouseAdsModel.NumberShowAds = int.Parse(FirebaseRemoteConfig.GetValue(NUMBER_SHOW_ADS).StringValue);
                _inhouseAdsModel.ShowDescript();
                //Download new full image
                if (!string.IsNullOrEmpty(_inhouseAdsModel.LinkFullImage) && _inhouseAdsModel.FullImgName != GetNameFullImage(_inhouseAdsModel.LinkFullImage))
                {
                    StartCoroutine("DownloadFullImage", _inhouseAdsModel.LinkFullImage);
                }

                SaveInhouseAdsModel(_inhouseAdsModel);
            }
            yield return null;
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if(pauseStatus == false &&_inhouseAdsModel != null){
            CheckRequestInhouseAds();
        }
    }

    private void CheckRequestInhouseAds(){
        DateTime dtNow = DateTime.Now;
        DateTime dtNewDay = DateTime.Parse(_inhouseAdsModel.LastDay);
        if((dtNow - dtNewDay).Days == 0){
            return;
        }

        _inhouseAdsModel.LastDay = dtNow.ToString();
        StartCoroutine("IsFectchFinish");
    }

    private bool AllowShowInhouseAds()
    {
        return _inhouseAdsModel.NumberShowAds > 0;
    }

    private void RequestBanner()
    {
        if(!_bAllowShowAds){
            return;
        }

        if(_bannerView != null){
            return;
        }
        
        string adUnitId = string.Empty;
        AdSize bannerSize = AdSize.SmartBanner;

        adUnitId = "YOUR_BANNER_AD_UNIT_ID";        
        bannerSize = AdSize.Banner;
        _bannerView = new BannerView(adUnitId, bannerSize, AdPosition.Bottom);

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the banner with the request.
        _bannerView.LoadAd(request);
    }

    public void HideBanner(){
        if(_bannerView != null){
            _bannerView.Hide();
            Debug.Log("HideBanner");
        }
    }

    private void InitFullBanner()
    {
        if(!_bAllowShowAds){
            return;
        }

        string adUnitId = string.Empty;

#if UNITY_EDITOR
        adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
#elif UNITY_ANDROID
        adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
#elif UNITY_IPHONE
        adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
#else
        adUnitId = "unexpected_platform";
#endif

        _interstitial = new InterstitialAd(adUnitId);
        AdRequest request = new AdRequest.Builder().Build();
        _interstitial.LoadAd(request);
        _interstitial.OnAdLoaded += OnFullBannerLoaded;
        _interstitial.OnAdFailedToLoad += OnFullBannerFailToLoad;
        _interstitial.OnAdClosed += OnFullBannerClose;
    }

    public void RequestInterstitial()
    {
        if(!_bAllowShowAds){
            return;
        }

        if(_isDownloaded && AllowShowInhouseAds()){
            Debug.Log("Inhouse - Show Inhouse Ads");
            _inhouseAdsModel.NumberShowAds --;
            SaveInhouseAdsModel(_inhouseAdsModel);
            Messenger.Broadcast<InhouseAdsModel>(Constant.MsgShowInhouseAds, _inhouseAdsModel);
        }  else {
            Debug.Log("Show Admob : " + _interstitial.IsLoaded());
            if(_interstitial.IsLoaded()){
                _interstitial.Show();
            }
        }
    }

    private void RemoveCallbackFullBanner()
    {
        _interstitial.OnAdLoaded -= OnFullBannerLoaded;
        _interstitial.OnAdFailedToLoad -= OnFullBannerFailToLoad;
        _interstitial.OnAdClosed -= OnFullBannerClose;
    }

    private IEnumerator ReloadFullBanner()
    {
        RemoveCallbackFullBanner();
        yield return new WaitForSeconds(30.0f);
        _interstitial.Destroy();
        InitFullBanner();
    }

    private void OnFullBannerLoaded(object sender, EventArgs arg)
    {
    }

    private void OnFullBannerFailToLoad(object sender, AdFailedToLoadEventArgs e)
    {
       StartCoroutine("ReloadFullBanner");
    }

    private void OnFullBannerClose(object sender, EventArgs e)
    {
        Debug.Log("Close Ads");
        RemoveCallbackFullBanner();
        _interstitial.Destroy();
        InitFullBanner();
    }



    #region INHOUSE IMAGE
    private IEnumerator DownloadFullImage(string linkFullImage)
    {
        Debug.Log("Inhouse - Start Download");
        _isDownloaded = false;
        WWW www = new WWW(linkFullImage);
        yield return www;
        if(www.error == null){
            _textureFullImage = www.texture;
            File.WriteAllBytes(Application.persistentDataPath + "/" + GetNameFullImage(linkFullImage) + ".savegame", www.bytes);
            Debug.Log("Inhouse - Download Success");
            _inhouseAdsModel.FullImgName = GetNameFullImage(linkFullImage);
            SaveInhouseAdsModel(_inhouseAdsModel);
            _isDownloaded = true;
        }
    }

    private void LoadFullImage(string imageName)
    {
        _isDownloaded = false;
        if(string.IsNullOrEmpty(imageName)){
            return;
        }

        string fileNameFullImage = Application.persistentDataPath + "/" + imageName + ".savegame";
        if(File.Exists(fileNameFullImage)){
            _isDownloaded = true;
            byte[] fileData = File.ReadAllBytes(fileNameFullImage);
            _textureFullImage = new Texture2D(2,2);
            _textureFullImage.LoadImage(fileData);
        }
    }

    private string GetNameFullImage(string linkFullImage)
    {
        int nLenghtName = linkFullImage.Length > 20 ? 20 : linkFullImage.Length;
        string strNewName = linkFullImage.Length == 0 ? string.Empty : linkFullImage.Substring(linkFullImage.Length - nLenghtName, nLenghtName);
        strNewName = strNewName.Replace("/", "_");
        strNewName = strNewName.Replace(".", "_");

        return strNewName;
    }

    private void SaveInhouseAdsModel(InhouseAdsModel saveInhouseAdsModel){
        File.WriteAllText(Application.persistentDataPath + "/inhouseads.savegame", JsonUtility.ToJson(saveInhouseAdsModel));
    }

    private InhouseAdsModel LoadInhouseAdsModel()
    {
        InhouseAdsModel inhouseAdsModel = null;
        Debug.Log(Application.persistentDataPath + "/inhouseads.savegame");
        if (File.Exists(Application.persistentDataPath + "/inhouseads.savegame"))
        {
          try
          {
              inhouseAdsModel = JsonUtility.FromJson<InhouseAdsModel>(File.ReadAllText(Application.persistentDataPath + "/inhouseads.savegame"));
          }
          catch (Exception)
          {
              inhouseAdsModel = null;
          }
        } else {
            return inhouseAdsModel;
        }

        return inhouseAdsModel;
    }

    #endregion
}
