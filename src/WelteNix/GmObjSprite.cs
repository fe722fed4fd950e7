/*
 * Draws one sprite through a PackedSprite on a loaded prefab, on a runtime object built around a
 * texture, or on an existing scene object. Loading runs in the LoadBase coroutine, either at once
 * or deferred: Load only records the file and URL, and OnUpdate starts LoadBase once the sprite's
 * position falls inside the screen plus a quarter-screen margin. Three static lists form a texture
 * and material pool shared by every instance, kept in parallel by index and keyed by material
 * name; LoadBase raises an entry's use count and Unload lowers it. Each frame OnUpdate copies
 * values from an attached GmObjDrawComponent and applies queued animation requests. It then pushes
 * position, scale and colour to the transform and sprite only when they differ from the last drawn
 * values. Static helpers look a sprite up by name in a layout and change it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Hashtable = System.Collections.Hashtable;

namespace WelteNix
{
  public class GmObjSprite : GmObjDraw
  {
    /** 読込状態を取得するフラグ */
    protected bool mIsLoad;
    /** 読込中状態を取得するフラグ */
    protected bool mIsLoadNow;
    /** クリッピング時に読みこむように指定しているかを判定するフラグ */
    protected bool mIsLoadClipping;

    /** プレハブオブジェクト */
    protected GameObject mPrefab;
    /** Indicatorプレハブオブジェクト */
    protected GameObject mIndicatorPrefab;
    /** PackedSpriteコンポーネント */
    protected PackedSprite mPackedSprite;

    /** テクスチャアニメーション番号 */
    public int mAnimNo;
    /** テクスチャアニメーション番号の指定値。処理完了後に-1になる。 */
    public int mAnimNew;
    /** テクスチャアニメーション命令ID */
    protected int mAnimCommand;
    /** テクスチャアニメーションフレームの指定値 */
    protected int mAnimFrame;
    /** テクスチャアニメーションフレームの新規値 */
    protected int mAnimFrameNew;
    /** アニメーション親に設定されているレイアウト */
    protected GmObjLayout m_lytParent;

    /** テクスチャアニメーションのベースFPS数 */
    protected float mAnimBaseFPS;
    /** テクスチャアニメーションのFPS数 */
    protected float mAnimSpeed;
    /** テクスチャアニメーションのFPS値の指定値。処理完了後に-1になる。 */
    protected float mAnimSpeedNew;

    /** 色数値のワーク変数 */
    private Color mColorObj = new Color();
    /** ファイル名 */
    private string mFileName;
    /** URL名 */
    private string mURL;
    /** 座標入れ替え一時変数 */
    private Vector3 mTempVec3 = new Vector3(0f, 0f, 0f);

    /** マテリアルリスト */
    protected static ArrayList mMaterialList = null;
    /** マテリアルの使用カウント数のリスト */
    protected static ArrayList mMaterialUseCountList = null;
    /** テクスチャリスト */
    protected static ArrayList mTextureList = null;

    /** 読み込み可能フラグ */
    protected bool mIsLoadReady;
    /** Visibleの変更前値 */
    protected bool mVisiblePrev;

    /** DrawComponent */
    protected GmObjDrawComponent mDrawComponent;

    /// <summary>
    /// 基本となるUV座標
    /// </summary>
    protected UnityEngine.Rect baseUVs { get; set; }
    /// <summary>
    /// 通常時のR値
    /// </summary>
    public float colorR { get; set; }
    /// <summary>
    /// 描画時のR値
    /// </summary>
    public float draw_colorR { get; set; }
    /// <summary>
    /// 通常時のG値
    /// </summary>
    public float colorG { get; set; }
    /// <summary>
    /// 描画時のG値
    /// </summary>
    public float draw_colorG { get; set; }
    /// <summary>
    /// 通常時のB値
    /// </summary>
    public float colorB { get; set; }
    /// <summary>
    /// 描画時のB値
    /// </summary>
    public float draw_colorB { get; set; }
    /// <summary>
    /// スケールの指定方法
    /// </summary>
    public SCALE_TYPE scaleType { get; set; }
    /** スケールタイプ */
    public enum SCALE_TYPE
    {
      /// <summary>
      /// FIT_X copies the computed X scale into Y, FIT_Y copies Y into X, and FIT_XY keeps each
      /// axis's own scale.
      /// </summary>
      FIT_X,
      FIT_Y,
      FIT_XY,
    };
    /// <summary>ファイル名</summary>
    public string fileName { get { return mFileName; } }
    /// <summary>URL名</summary>
    public string url { get { return mURL; } }
    /// <summary>指定したテクスチャパスの座標</summary>
    public UnityEngine.Rect textureBaseUVs { get; set; }
    /// <summary>指定したテクスチャパスの幅</summary>
    public float textureWidth { get; set; }
    /// <summary>指定したテクスチャパスの高さ</summary>
    public float textureHeight { get; set; }
    /// <summary>指定したテクスチャパスの基本座標</summary>
    public float texturePosX { get; set; }
    /// <summary>指定したテクスチャパスの基本座標</summary>
    public float texturePosY { get; set; }
    /// <summary>プレハブ配置を行ったか</summary>
    public bool isBindObject { get; set; }
    /// <summary>ゲームオブジェクトが有効化</summary>
    protected bool isGameObjectEnable { get; set; }

    /// <summary>
    /// 大元のプレハブ
    /// </summary>
    public GameObject prefab 
    {
      // Returns the instantiated object or the runtime texture object, not the loaded asset; it is
      // null before loading and after Unload.
      get {
        return mPrefab;
      }
    }

    /// <summary>
    /// レイヤー
    /// </summary>
    public override LAYER layer
    {
      // The Unity layer is the enum value plus 8; for example, enum value 2 maps to layer 10.
      // _packedSpriteSetting applies the same offset after loading, so a change made during a load
      // still takes effect.
      set 
      {
        mLayer = value;
        if (mPrefab != null)
        {
          //レイヤー情報を更新する
          mPrefab.layer = ((int)layer + 8);
          if (mIndicatorPrefab != null)
          {
            mIndicatorPrefab.layer = ((int)mLayer + 8);
          }
        }
      }

      get 
      {
        return mLayer;
      }
    }

    /// <summary>
    /// プレハブオブジェクトがアクティベートされているか
    /// </summary>
    public bool isActivePrefab
    {
      // Uses the GameObject's legacy active flag and returns false before loading.
      get 
      {
        if (mPrefab == null)
        {
          return false;
        }
        return mPrefab.active;
      }
    }

    /// <summary>
    /// 描画原点位置
    /// </summary>
    public GmObjDraw.ANCHOR Anchor
    {
      get
      {
        return mAnchor;
      }
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public GmObjSprite(string ID, string filename, string url, int _animNo, LAYER layer, int pri, float posX = 0f, float posY = 0f, float width = 0f, float height = 0f, ANCHOR anchor = ANCHOR.TEXTURE_OFFSET, float _alpha = 1f, bool visible = true, float texW = 0f, float texH = 0f, bool isLoadClipping = false, bool isBindObjectOnHierarychy = false)
      : base(ID, layer, pri, posX, posY, width, height, visible)
    {
      // The static pool starts null, so the first instance of either constructor creates all three
      // lists together.
      if (mMaterialList == null)
      {
        mTextureList = new ArrayList();
        mMaterialList = new ArrayList();
        mMaterialUseCountList = new ArrayList();
      }

      mVisiblePrev = false;
      if (visible == false)
      {
        mVisiblePrev = true;
      }
      mIsLoad = false;
      // mAnimNo starts at -1 and the requested number waits in mAnimNew until the sprite is set
      // up.
      mAnimNo = -1;
      mAnimNew = _animNo;
      mAnimFrame = 0;
      mAnimFrameNew = -1;
      mAnimSpeed = 0f;
      // Starting at 1 makes the first update after loading record the base framerate and apply
      // speed 1.
      mAnimSpeedNew = 1f;
      mAnchor = anchor;

      mColorObj = new Color();
      alpha = _alpha;
      colorR = 0.5f;
      colorG = 0.5f;
      colorB = 0.5f;
      scaleType = SCALE_TYPE.FIT_X;
      mTempVec3 = new Vector3(0f, 0f, 0f);

      textureWidth = texW;
      textureHeight = texH;
      texturePosX = 0f;
      texturePosY = 0f;


      mIsLoadNow = false;
      mIsLoadClipping = isLoadClipping;

      // Binding path: looks up a scene object named by ID. If none is found it logs and returns
      // with mIsLoad false, so OnUpdate draws nothing.
      isBindObject = isBindObjectOnHierarychy;
      if (isBindObject)
      {
        mPrefab = GameObject.Find(ID);
        if (mPrefab == null)
        {
          Debug.LogWarning("Prefab : " + ID + " is Not Found");
          return;
        }

        mPackedSprite = mPrefab.GetComponent<PackedSprite>();
        // Treated as a prefab: plays the requested animation and reads its size from PixelSize.
        _packedSpriteSetting(false);
        isFirstDraw = false;
        mIsLoad = true;
      }
      else
      {
        // Clipping path: only records the names. With an empty filename mIsLoadReady stays false
        // and the sprite never loads.
        if (mIsLoadClipping == true)
        {
          mIsLoadReady = false;
          if (!String.IsNullOrEmpty(filename))
          {
            this.Load(filename, url);
          }
        }
        else
        {
          //非同期でプレハブを読み込む
          GmMain.gGmMain.StartCoroutine(LoadBase(filename, url));
          // Cleared so that OnUpdate does not start a second LoadBase.
          mIsLoadReady = false;
        }
      }

    }

    /*
     * メソッド：コンストラクタ
     * 説明：独自のサブクラスコンストラクタを作るとき、他で作成したGObjectを読み込ませた場合のコンストラクタ。
     */
    public GmObjSprite(string ID, LAYER layer, GameObject srcObject)
      : base(ID, layer, 1, 0f, 0f, 0f, 0f, true)
    {
      // Same lazy pool creation as the first constructor.
      if (mMaterialList == null)
      {
        mTextureList = new ArrayList();
        mMaterialList = new ArrayList();
        mMaterialUseCountList = new ArrayList();
      }

      mVisiblePrev = false;
      if (visible == false)
      {
        mVisiblePrev = true;
      }
      mIsLoad = false;
      mAnimNo = -1;
      // Requests animation 0, so _packedSpriteSetting plays the bound object's first animation.
      mAnimNew = 0;
      mAnimFrame = 0;
      mAnimFrameNew = -1;
      mAnimSpeed = 0f;
      mAnimSpeedNew = 1f;
      mAnchor = ANCHOR.TOP_LEFT;

      mColorObj = new Color();
      alpha = 1f;
      colorR = 0.5f;
      colorG = 0.5f;
      colorB = 0.5f;
      scaleType = SCALE_TYPE.FIT_X;
      mTempVec3 = new Vector3(0f, 0f, 0f);

      textureWidth = 0;
      textureHeight = 0;
      texturePosX = 0f;
      texturePosY = 0f;


      mIsLoadNow = false;
      mIsLoadClipping = false;

      // This constructor always binds. A null srcObject logs a warning and leaves the sprite
      // unloaded.
      isBindObject = true;
      if (isBindObject)
      {
        mPrefab = srcObject;
        if (mPrefab == null)
        {
          Debug.LogWarning("Prefab : " + ID + " is Not Found");
          return;
        }

        mPackedSprite = mPrefab.GetComponent<PackedSprite>();
        _packedSpriteSetting(false);
        isFirstDraw = false;
        mIsLoad = true;
      }
    }


    /// <summary>
    /// テクスチャアニメーション一時停止
    /// </summary>
    public void texAnimPause()
    {
      // Each command overwrites the last, so only the final call before the next OnUpdate takes
      // effect.
      mAnimCommand = 1;
    }

    /// <summary>
    /// テクスチャアニメーション再開
    /// </summary>
    public void texAnimContinue()
    {
      mAnimCommand = 2;
    }

    /// <summary>
    /// テクスチャアニメーション停止
    /// </summary>
    public void texAnimStop()
    {
      mAnimCommand = 3;
    }

    /// <summary>
    /// テクスチャアニメーションフレームを設定する
    /// </summary>
    public int texAnimFrame
    {
      get { return mAnimFrame; }
      // The setter only queues the frame. The getter returns the last applied frame, so reading
      // right after writing gives the old value until OnUpdate runs.
      set { mAnimFrameNew = value; }
    }

    /// <summary>
    /// テクスチャアニメーションのFPSを設定する
    /// </summary>
    public float texAnimSpeed
    {
      set
      {
        // The value is queued as a multiplier for OnUpdate; a negative value is never applied. The
        // getter returns the multiplier currently in force.
        mAnimSpeedNew = value;
      }
      get { return mAnimSpeed; }
    }

    /// <summary>
    /// テクスチャアニメーション番号
    /// </summary>
    public int texAnimNo
    {
      set
      {
        // The draw component is updated too, because OnUpdate copies the component's TexAnimNo
        // back whenever it differs from mAnimNo; otherwise the old value there would replace this
        // request on the next frame.
        if (mPrefab != null)
        {
          GmObjDrawComponent drawComponent = mPrefab.GetComponent<GmObjDrawComponent>();
          if (drawComponent != null)
          {
            drawComponent.TexAnimNo = value;
          }
        }
        mAnimNew = value;
      }
      get { return mAnimNo; }
    }

    /// <summary>
    /// テクスチャアニメーションの再生中か
    /// </summary>
    public bool isTexAnimPlay
    {
      get
      {
        // A queued request counts as playing before it is applied.
        if (mAnimNew != -1)
        {
          return true;
        }
        if (mPackedSprite != null)
        {
          return mPackedSprite.IsAnimating();
        }
        return false;
      }
    }

    /// <summary>
    /// マテリアル
    /// </summary>
    public Material material
    {
      get
      {
        // Requires a loaded object. Unity's Renderer.material gives this renderer its own material
        // instance.
        return mPrefab.renderer.material;
      }
    }

    /// <summary>
    /// オブジェクトをアクティベート状態にする
    /// </summary>
    public void setObjectEnable(bool enable)
    {
      if (mPrefab != null)
      {
        // Sets the legacy active flag only; it does nothing before loading.
        mPrefab.active = enable;
      }
    }

    /// <summary>
    /// 位置を設定する 簡易用
    /// </summary>
    public void setPos(float x,float y)
    {
      if (mPrefab == null)
      {
        return;
      }
      // The component is written as well, because OnUpdate overwrites posX and posY from the
      // component every frame.
      mDrawComponent = mPrefab.GetComponent<GmObjDrawComponent>();
      if (mDrawComponent != null)
      {
        mDrawComponent.PosX = x;
        mDrawComponent.PosY = y;
      }
      posX = x;
      posY = y;
    }

    /// <summary>
    /// リソースを解放する
    /// </summary>
    public static void ReleaseResourcesPool()
    {
      // Empties the shared pool for every instance without checking use counts; the lists must
      // already exist. Resources.UnloadUnusedAssets then frees assets that nothing references any
      // more.
      mTextureList.Clear();
      mMaterialList.Clear();
      mMaterialUseCountList.Clear();
      Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 描画制御コンポーネントをAddする
    /// </summary>
    public void AddDrawComponent()
    {
      if (mPrefab == null)
      {
        return;
      }

      // Once added, OnUpdate takes position, a priority offset, colour, alpha and animation number
      // from this component every frame.
      mPrefab.AddComponent<GmObjDrawComponent>();
    }

    /// <summary>
    /// プレハブの遅延読み込みを予約するだけ
    /// </summary>
    public bool Load(string filename)
    {
      // Only records the request; OnUpdate starts LoadBase once the sprite is visible near the
      // screen. A null URL makes LoadBase use Resources.
      mFileName = filename;
      mURL = null;

      mIsLoadReady = true;


      return true;
    }

    /// <summary>
    /// プレハブの遅延読み込みを予約するだけ
    /// </summary>
    public bool Load(string filename, string url)
    {
      mFileName = filename;
      mURL = url;

      // The previous object stays until LoadBase unloads it.
      mIsLoadReady = true;


      return true;
    }

    /// <summary>
    /// アニメーションのFPS数を設定する
    /// </summary>
    public void SetTexAnimFPS(int index, float fps)
    {
      // Requires a loaded PackedSprite; an index outside the animation array is ignored. The new
      // rate becomes the base that OnUpdate multiplies on the next speed change.
      if (mPackedSprite.textureAnimations == null)
      {
        return;
      }
      if (index < 0)
      {
        return;
      }
      if (index >= mPackedSprite.textureAnimations.Length)
      {
        return;
      }

      mPackedSprite.textureAnimations[index].framerate = fps;
    }

    /// <summary>
    /// テクスチャを読み込む
    /// </summary>
    public static void LoadTexture(string filePath, string assetBundleURL, System.Action<Material, Texture2D> OnSuccessCallback)
    {
      // Builds a material for the caller but never adds it to the shared pool.
      GmMain.gGmMain.StartCoroutine(_loadTexture(filePath, assetBundleURL, OnSuccessCallback));
    }
    private static IEnumerator _loadTexture(string filePath, string assetBundleURL, System.Action<Material, Texture2D> OnSuccessCallback)
    {
      AssetBundle assetBundle = null;
      Material material = null;
      Texture2D texture = null;
      bool isAssetBundle = true;

      #region マテリアルロード
      //URL指定が存在していないときは通常のリソースとしてロードする
      if (string.IsNullOrEmpty(assetBundleURL))
      {
        isAssetBundle = false;
      }
      //URL指定が'TODO'のときは通常のリソースとしてロードする
      if (assetBundleURL != null && assetBundleURL.Equals("TODO"))
      {
        isAssetBundle = false;
      }
      if (isAssetBundle)
      {
        // Polls once per frame until the download is done. An error ends the coroutine with no
        // callback.
        GmAssetBundleManager.AssetBundleData assetBundleData = GmAssetBundleManager.LoadAssetBundle(assetBundleURL);

        while (true)
        {
          if (assetBundleData.isError)
          {
            Debug.Log("WWW error=" + assetBundleData.errorMessage + "[filePath" + filePath + "]");
            yield break;
          }

          if (assetBundleData.isDownload)
          {
            break;
          }

          yield return 0;
        }

        assetBundle = assetBundleData.assetBundle;

        if (assetBundle != null)
        {
          // テクスチャをロードする
          texture = assetBundle.Load(filePath) as Texture2D;
          // The bundle is released as soon as the texture has been taken from it.
          GmAssetBundleManager.UnloadAssetBundle(assetBundleURL);
        }
      }

      // 失敗したので通常のリソースとしてロードする
      if (texture == null)
      {
        texture = Resources.Load(filePath) as Texture2D;
      }

      if (texture == null)
      {
        Debug.Log("LoadTexPool Failure [filePath" + filePath + "]");
        yield break;
      }

      //テクスチャを拡大時指定
      texture.wrapMode = TextureWrapMode.Repeat;

      // マテリアルを生成
      material = new Material(Shader.Find("Sprite/Vertex Colored"));
      material.name = filePath;
      material.color = Color.white;
      material.SetTexture("_MainTex", texture);
      #endregion

      // テクスチャ、マテリアルを返す
      if (OnSuccessCallback != null)
      {
        OnSuccessCallback(material, texture);
      }
    }

    /// <summary>
    /// 非同期に描画するテクスチャをプールに読み込む
    /// </summary>
    public static void LoadTexPool(string filePath, string assetBundleURL)
    {
      GmMain.gGmMain.StartCoroutine(_loadTexPool(filePath, assetBundleURL));
    }
    private static IEnumerator _loadTexPool(string filePath, string assetBundleURL)
    {
      AssetBundle assetBundle = null;
      Material material = null;
      Texture2D texture = null;
      bool isAssetBundle = true;


      #region 既存マテリアル検索
      // A path already pooled ends the coroutine without changing its use count.
      int num = mMaterialList.Count;
      //クラス変数の配列からマテリアルを検索し、存在していたら使用する
      for (int i = 0; i < num; i++)
      {
        Material mat = (mMaterialList[i] as Material);
        if (mat != null)
        {
          if (mat.name.Equals(filePath))
          {
            yield break;
          }
        }
      }
      #endregion
      #region マテリアルロード
      //URL指定が存在していないときは通常のリソースとしてロードする
      if (string.IsNullOrEmpty(assetBundleURL))
      {
        isAssetBundle = false;
      }
      //URL指定が'TODO'のときは通常のリソースとしてロードする
      if (assetBundleURL != null && assetBundleURL.Equals("TODO"))
      {
        isAssetBundle = false;
      }
      if (isAssetBundle)
      {
        GmAssetBundleManager.AssetBundleData assetBundleData = GmAssetBundleManager.LoadAssetBundle(assetBundleURL);

        while (true)
        {
          if (assetBundleData.isError)
          {
            Debug.Log("WWW error=" + assetBundleData.errorMessage + "[filePath" + filePath + "]");
            yield break;
          }

          if (assetBundleData.isDownload)
          {
            break;
          }

          yield return 0;
        }

        assetBundle = assetBundleData.assetBundle;

        if (assetBundle != null)
        {
          // テクスチャをロードする
          texture = assetBundle.Load(filePath) as Texture2D;
          GmAssetBundleManager.UnloadAssetBundle(assetBundleURL);
        }
      }

      // 失敗したので通常のリソースとしてロードする
      if (texture == null)
      {
        texture = Resources.Load(filePath) as Texture2D;
      }

      if (texture == null)
      {
        Debug.Log("LoadTexPool Failure [filePath" + filePath + "]");
        yield break;
      }

      //テクスチャを拡大時指定
      texture.wrapMode = TextureWrapMode.Repeat;

      // マテリアルを生成
      material = new Material(Shader.Find("Sprite/Vertex Colored"));
      material.name = filePath;
      material.color = Color.white;
      material.SetTexture("_MainTex", texture);
      #endregion
      #region プールに追加していく
      // A new entry starts at count 1 before any sprite uses it. A sprite that later loads the
      // same path raises it to 2, and that sprite's Unload brings it back to 1, so the entry stays
      // until ReleaseResourcesPool.
      int? useCount = 1;
      mMaterialUseCountList.Add(useCount);
      mTextureList.Add(texture);
      mMaterialList.Add(material);

      Debug.LogWarning("Texture Loaded[filePath" + filePath + "][url" + assetBundleURL + "][count "
            + mMaterialUseCountList.Count + "," + mTextureList.Count + "," + mMaterialList.Count + "]");
      #endregion
    }

    /// <summary>
    /// テクスチャを指定する
    /// </summary>
    public void SetTexture(Texture2D tex, string name)
    {


      // Empties the pool shared by all instances; afterwards it holds only this texture, at count
      // 1. Requires a loaded PackedSprite.
      mMaterialUseCountList.Clear();
      mTextureList.Clear();
      mMaterialList.Clear();
      tex.wrapMode = TextureWrapMode.Repeat;

      Material material = null;
      material = new Material(Shader.Find("Sprite/Vertex Colored"));
      material.name = name;
      material.color = Color.white;
      int? useCount = 1;
      material.SetTexture("_MainTex", tex);
      mPackedSprite.SetTexture(tex);
      mPackedSprite.renderer.sharedMaterial = material;



      mMaterialUseCountList.Add(useCount);
      mTextureList.Add(tex);
      mMaterialList.Add(material);
    }

    /// <summary>
    /// テクスチャを指定する
    /// </summary>
    public void SetTexture(Texture2D texture, Material mat)
    {
      // Does nothing before the object exists. One branch builds the PackedSprite; the other
      // retextures an existing one.
      if (mPrefab == null)
      {
        return;
      }

      // First use: adds a PackedSprite, sizes it from the texture, maps the anchor and draws once
      // through OnUpdate.
      if (mPackedSprite == null)
      {
        mPackedSprite = mPrefab.AddComponent<PackedSprite>();
        if (texture != null)
        {
          mPackedSprite.SetTexture(texture);
          mPackedSprite.SetSize(texture.width, texture.height);
          // This branch always overwrites sizeWidth and sizeHeight, unlike the else branch, which
          // keeps non-zero values.
          sizeOrgWidth = texture.width;
          sizeWidth = sizeOrgWidth;
          sizeOrgHeight = texture.height;
          sizeHeight = sizeOrgHeight;
        }
        if (mat != null)
        {
          mPackedSprite.renderer.sharedMaterial = mat;
        }
        mPackedSprite.pixelPerfect = true;

        mPackedSprite.autoResize = true;

        mPackedSprite.CalcSize();

        switch (mAnchor)
        {
          case ANCHOR.TOP_LEFT: mPackedSprite.Anchor = SpriteRoot.ANCHOR_METHOD.UPPER_LEFT; break;
          case ANCHOR.TOP_CENTER: mPackedSprite.Anchor = SpriteRoot.ANCHOR_METHOD.UPPER_CENTER; break;
          case ANCHOR.TOP_RIGHT: mPackedSprite.Anchor = SpriteRoot.ANCHOR_METHOD.UPPER_RIGHT; break;

          case ANCHOR.MIDDLE_LEFT: mPackedSprite.Anchor = SpriteRoot.ANCHOR_METHOD.MIDDLE_LEFT; break;
          case ANCHOR.MIDDLE_CENTER: mPackedSprite.Anchor = SpriteRoot.ANCHOR_METHOD.MIDDLE_CENTER; break;
          case ANCHOR.MIDDLE_RIGHT: mPackedSprite.Anchor = SpriteRoot.ANCHOR_METHOD.MIDDLE_RIGHT; break;

          case ANCHOR.BOTTOM_LEFT: mPackedSprite.Anchor = SpriteRoot.ANCHOR_METHOD.BOTTOM_LEFT; break;
          case ANCHOR.BOTTOM_CENTER: mPackedSprite.Anchor = SpriteRoot.ANCHOR_METHOD.BOTTOM_CENTER; break;
          case ANCHOR.BOTTOM_RIGHT: mPackedSprite.Anchor = SpriteRoot.ANCHOR_METHOD.BOTTOM_RIGHT; break;

          case ANCHOR.TEXTURE_OFFSET: mPackedSprite.Anchor = SpriteRoot.ANCHOR_METHOD.TEXTURE_OFFSET; break;
        }

        // Marks animation 0 as current and clears the request, so OnUpdate does not start an
        // animation on this texture.
        mAnimNo = 0;
        mAnimNew = -1;

        OnUpdate();
      }
      else
      {
        // Nothing to do when the material is the same and PixelSize still equals the original
        // size; for example, the same material with 128x64 and 128x64 returns here.
        if (mPackedSprite.renderer.sharedMaterial == mat)
        {
          int tw = (int)sizeOrgWidth;
          int th = (int)sizeOrgHeight;
          bool flgReLoad = true;
          if (mPackedSprite.PixelSize.x != tw)
          {
            flgReLoad = false;
          }
          if (mPackedSprite.PixelSize.y != th)
          {
            flgReLoad = false;
          }

          if (flgReLoad)
          {
            return;
          }
        }

        if (texture != null)
        {
          mPackedSprite.SetTexture(texture);
          mPackedSprite.SetSize(texture.width, texture.height);
          sizeOrgWidth = texture.width;
          // A size the caller already set is kept; only a zero is filled from the texture.
          if (sizeWidth == 0f)
          {
            sizeWidth = sizeOrgWidth;
          }
          sizeOrgHeight = texture.height;
          if (sizeHeight == 0f)
          {
            sizeHeight = sizeOrgHeight;
          }
        }

        if (mat != null)
        {
          if (mPackedSprite.renderer != null)
          {
            mPackedSprite.renderer.sharedMaterial = mat;
          }
        }

        mPackedSprite.pixelPerfect = true;

        mPackedSprite.autoResize = true;

        mPackedSprite.CalcSize();
      }

    }
    /// <summary>
    /// PackedSpritの削除
    /// </summary>
    public void DeletePackedSprite()
    {
      // Destroy takes effect at the end of the frame. Clearing the field makes OnUpdate stop at
      // its null check. Requires a loaded object.
      GameObject.Destroy(mPackedSprite);
      mPackedSprite = null;
      mPrefab.renderer.material = null;
    }
    /// <summary>
    /// 非同期にプレハブを読みこみ、実体化させるだけ。テクスチャが指定要らずの物
    /// </summary>
    protected IEnumerator LoadBase(string filename, string url)
    {
      // Waits while another load on this sprite is in flight, then unloads the old object, which
      // lowers its pool count.
      while (mIsLoadNow)
      {
        yield return 0;
      }

      if (mIsLoad == true)
      {
        Unload();
      }

      // With an empty filename the sprite is marked unloaded and draws nothing.
      if (filename != null && filename.Length > 0)
      {
        mFileName = filename;
        mURL = url;

        bool isAssetBundle = false;
        AssetBundle assetBundle = null;
        //URL指定が存在していないときは通常のリソースとしてロードする
        if (!string.IsNullOrEmpty(url))
        {
          isAssetBundle = true;
        }

        if (isAssetBundle)
        {
          mIsLoadNow = true;
          GameObject tmpPrefab = null;
          // The indicator is built only from a template object.
          if (tmpPrefab != null)
          {
            mIndicatorPrefab = GameObject.Instantiate(tmpPrefab, new Vector3(-1f, 0f, 0f), tmpPrefab.transform.localRotation) as GameObject;
          }
          if (mIndicatorPrefab != null)
          {
            PackedSprite loadingPackedSprite = mIndicatorPrefab.GetComponent("PackedSprite") as PackedSprite;
            loadingPackedSprite.pixelPerfect = true;
            loadingPackedSprite.autoResize = true;
            loadingPackedSprite.Anchor = SpriteRoot.ANCHOR_METHOD.MIDDLE_CENTER;
            loadingPackedSprite.SetFramerate(0f);
            loadingPackedSprite.PlayAnim(0);
            loadingPackedSprite.UnpauseAnim();
            mIndicatorPrefab.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            // The indicator is shown at a quarter of the screen-rate scale and centred.
            mIndicatorPrefab.transform.localScale = new Vector3(GmDefine.SCR_RATE_X * 0.25f, GmDefine.SCR_RATE_Y * 0.25f, 1f);
            mIndicatorPrefab.layer = ((int)layer + 8);
            isGameObjectEnable = true;
            mIndicatorPrefab.renderer.enabled = isGameObjectEnable;
            mIndicatorPrefab.SetActiveRecursively(isGameObjectEnable);
          }

          Debug.LogError("BEGIN LoadAssetBundle:"+url);
          GmAssetBundleManager.AssetBundleData assetBundleData = GmAssetBundleManager.LoadAssetBundle(url);
          Debug.LogError("END LoadAssetBundle");

          // Leaving here clears mIsLoadNow so that a later load or OnUpdate is not held in its
          // loading state.
          if (assetBundleData == null)
          {
            Debug.Log("assetBundleData none");
            mIsLoadNow = false;
            yield break;
          }

          // Polls each frame; an error clears mIsLoadNow and abandons the load.
          while (true)
          {
            if (assetBundleData.isError)
            {
              Debug.Log("WWW error=" + assetBundleData.errorMessage + "[filename" + filename + "]");
              mIsLoadNow = false;
              yield break;
            }

            if (assetBundleData.isDownload)
            {
              break;
            }

            yield return 0;
          }

          assetBundle = assetBundleData.assetBundle;

          // Once the download is done, the indicator is no longer needed.
          if (mIndicatorPrefab != null)
          {
            GameObject.Destroy(mIndicatorPrefab);
            mIndicatorPrefab = null;
          }
          if (assetBundle == null)
          {
            //URL指定が'TODO'のときは通常のリソースとしてロードする
            if (!url.Equals("TODO"))
            {
              Debug.Log("assetBundleData already unload");
              mIsLoadNow = false;
              yield break;
            }
          }

          mIsLoadNow = false;
        }


        bool isTexture = false;
        GameObject prefab = null;

        if (!string.IsNullOrEmpty(url) && !url.Equals("TODO") && isAssetBundle)
        {

          prefab = assetBundle.Load(filename) as GameObject;
        }
        else
        {
          prefab = Resources.Load(filename) as GameObject;
        }

        // No prefab asset: the filename is treated as a plain texture and shown on a new empty
        // object named after the file.
        if (prefab == null)
        {
          prefab = new GameObject(filename + "_PNG");
          isTexture = true;
        }

        if (prefab == null)
        {

          GmAssetBundleManager.UnloadAssetBundle(url);

          Debug.Log(filename + isTexture + "プレハブは読み込めませんでした。 \n");
          yield break;
        }

        prefab.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);

        if (isTexture == false)
        {

          // Prefabs are instantiated; the runtime texture object is used as it is.
          mPrefab = GameObject.Instantiate(prefab, new Vector3(-1f, 0f, 0f), prefab.transform.localRotation) as GameObject;
        }
        else
        {
          mPrefab = prefab;
        }
        prefab = null;

        if (isTexture)
        {
          mPackedSprite = mPrefab.AddComponent<PackedSprite>();
          Texture2D tex = null;
          Material mat = null;
          int num = mMaterialList.Count;
          int i;
          // Searches the pool by material name. A hit shares the texture and material and raises
          // the count; for example, a second sprite showing the same file goes from 1 to 2.
          for (i = 0; i < num; i++)
          {
            mat = (mMaterialList[i] as Material);
            if (mat != null)
            {
              if (mat.name.Equals(filename))
              {
                tex = (mTextureList[i] as Texture2D);
                // Entries are boxed int? values, so the raised copy must be stored back; changing
                // the local alone leaves the list unchanged.
                int? useCount = mMaterialUseCountList[i] as int?;
                if (useCount.HasValue)
                {
                  useCount += 1;
                }
                mMaterialUseCountList[i] = useCount;

                mPackedSprite.SetTexture(tex);
                mPackedSprite.renderer.sharedMaterial = mat;


                break;
              }
            }
          }

          // The loop ran to the end without a match, so the texture is loaded and a new pool entry
          // is created.
          if (i == num)
          {
            if (!string.IsNullOrEmpty(url) && !url.Equals("TODO") && isAssetBundle)
            {
              tex = assetBundle.Load(filename) as Texture2D;
              GmAssetBundleManager.UnloadAssetBundle(url);
            }
            else
            {
              tex = Resources.Load(filename) as Texture2D;
            }

            // Texture not found: removes the empty object and ends with mIsLoad still false.
            if (tex == null)
            {
              GameObject.Destroy(mPrefab);
              mPrefab = null;

              mPackedSprite = null;

              Debug.Log(filename + "テクスチャは読み込めませんでした。\n");

              yield break;
            }

            tex.wrapMode = TextureWrapMode.Repeat;

            mat = new Material(Shader.Find("Sprite/Vertex Colored"));
            mat.name = filename;
            mat.color = Color.white;
            int? useCount = 1;
            mat.SetTexture("_MainTex", tex);
            mPackedSprite.SetTexture(tex);
            mPackedSprite.renderer.sharedMaterial = mat;


            mMaterialUseCountList.Add(useCount);
            mTextureList.Add(tex);
            mMaterialList.Add(mat);
          }

          // Size comes from the texture; a width or height the caller set is kept.
          mPackedSprite.SetSize(tex.width, tex.height);
          mPackedSprite.CalcSize();

          sizeOrgWidth = tex.width;
          if (sizeWidth == 0f)
          {
            sizeWidth = sizeOrgWidth;
          }
          sizeOrgHeight = tex.height;
          if (sizeHeight == 0f)
          {
            sizeHeight = sizeOrgHeight;
          }

          // Animation 0 is marked as current, so no animation request is applied to a plain
          // texture.
          mAnimNo = 0;
          mAnimNew = -1;
        }
        else
        {

          // Prefab path: the bundle is released after instantiation, and the prefab's own
          // PackedSprite is used. If it has none, _packedSpriteSetting returns early and OnUpdate
          // stops at its null check.
          GmAssetBundleManager.UnloadAssetBundle(url);
          mPackedSprite = mPrefab.GetComponent("PackedSprite") as PackedSprite;

        }

        _packedSpriteSetting(isTexture);

        isFirstDraw = false;
        mIsLoad = true;
      }
      else
      {
        // Empty filename: marks the sprite not loaded.
        isFirstDraw = false;
        mIsLoad = false;
      }


    }
    /// <summary>
    /// Setup shared by loaded and bound sprites. It maps the anchor one to one, turns off clipping
    /// and shadows, applies any crop, then shows the object.
    /// </summary>
    private void _packedSpriteSetting(bool isTexture)
    {
      if (mPackedSprite == null)
      {
        return;
      }


      mPackedSprite.pixelPerfect = true;
      mPackedSprite.autoResize = true;

      switch (mAnchor)
      {
        case ANCHOR.TOP_LEFT: mPackedSprite.Anchor = SpriteRoot.ANCHOR_METHOD.UPPER_LEFT; break;
        case ANCHOR.TOP_CENTER: mPackedSprite.Anchor = SpriteRoot.ANCHOR_METHOD.UPPER_CENTER; break;
        case ANCHOR.TOP_RIGHT: mPackedSprite.Anchor = SpriteRoot.ANCHOR_METHOD.UPPER_RIGHT; break;

        case ANCHOR.MIDDLE_LEFT: mPackedSprite.Anchor = SpriteRoot.ANCHOR_METHOD.MIDDLE_LEFT; break;
        case ANCHOR.MIDDLE_CENTER: mPackedSprite.Anchor = SpriteRoot.ANCHOR_METHOD.MIDDLE_CENTER; break;
        case ANCHOR.MIDDLE_RIGHT: mPackedSprite.Anchor = SpriteRoot.ANCHOR_METHOD.MIDDLE_RIGHT; break;

        case ANCHOR.BOTTOM_LEFT: mPackedSprite.Anchor = SpriteRoot.ANCHOR_METHOD.BOTTOM_LEFT; break;
        case ANCHOR.BOTTOM_CENTER: mPackedSprite.Anchor = SpriteRoot.ANCHOR_METHOD.BOTTOM_CENTER; break;
        case ANCHOR.BOTTOM_RIGHT: mPackedSprite.Anchor = SpriteRoot.ANCHOR_METHOD.BOTTOM_RIGHT; break;

        case ANCHOR.TEXTURE_OFFSET: mPackedSprite.Anchor = SpriteRoot.ANCHOR_METHOD.TEXTURE_OFFSET; break;
      }
      mPackedSprite.ignoreClipping = true;
      mPackedSprite.renderer.castShadows = false;
      mPackedSprite.renderer.receiveShadows = false;

      // Prefabs only: plays the requested animation, resetting an out-of-range number to 0 with a
      // warning. With no request the framerate is set to 0, which holds the current frame.
      if (isTexture == false)
      {
        if (mAnimNew >= 0)
        {
          //プレハブの場合は登録位置よりはみ出してはいけない
          if (mAnimNew >= mPackedSprite.animations.Length)
          {
            Debug.LogWarning(fileName + " : animno is none = " + mAnimNew);
            mAnimNew = 0;
          }

          mPackedSprite.PlayAnim(mAnimNew);
          mAnimNo = mAnimNew;
          mAnimNew = -1;
          mPackedSprite.UnpauseAnim();
        }
        else
        {
          mPackedSprite.SetFramerate(0f);
        }

        // Size comes from the sprite's pixel size. A width or height set earlier is kept.
        sizeOrgWidth = mPackedSprite.PixelSize.x;
        sizeOrgHeight = mPackedSprite.PixelSize.y;
        if (sizeWidth == 0f)
        {
          sizeWidth = sizeOrgWidth;
        }
        if (sizeHeight == 0f)
        {
          sizeHeight = sizeOrgHeight;
        }

        mPrefab.transform.localScale = new Vector3(GmDefine.SCR_RATE_X, GmDefine.SCR_RATE_Y, 1f);
      }


      // Parks the object at the screen origin through the main camera, with its renderer off,
      // while it is being configured; OnUpdate positions it later.
      Vector3 scPos = new Vector3(0f, 0f, -1f);
      mPrefab.transform.position = UnityEngine.Camera.main.ScreenToWorldPoint(scPos);

      mPrefab.renderer.enabled = false;


      // Worked crop: a 256x128 texture with textureWidth 128 and textureHeight 0 gives height 128,
      // texturePosX (256-128)/2=64 and texturePosY 0. The texture fraction is (0.25, 0, 0.5, 1),
      // mapped into the base UVs, so the centre half of the width is shown.
      textureBaseUVs = mPackedSprite.GetUVs();
      bool isChangeTexturePixcel = false;
      if (textureWidth == 0)
      {
        textureWidth = sizeOrgWidth;
      }
      else
      {
        isChangeTexturePixcel = true;
      }
      if (textureHeight == 0)
      {
        textureHeight = sizeOrgHeight;
      }
      else
      {
        isChangeTexturePixcel = true;
      }
      if (isChangeTexturePixcel)
      {
        float texW = sizeOrgWidth;
        float texH = sizeOrgHeight;

        mPackedSprite.SetSize(textureWidth, textureHeight);
        texturePosX = ((float)texW - textureWidth) / 2f;
        texturePosY = ((float)texH - textureHeight) / 2f;
        UnityEngine.Rect debugRect = new UnityEngine.Rect(texturePosX / texW, texturePosY / texH, textureWidth / texW, textureHeight / texH);
        debugRect.x = textureBaseUVs.x + textureBaseUVs.width * debugRect.x;
        debugRect.y = textureBaseUVs.y + textureBaseUVs.height * debugRect.y;
        debugRect.width = textureBaseUVs.width * debugRect.width;
        debugRect.height = textureBaseUVs.height * debugRect.height;
        mPackedSprite.SetUVs(debugRect);
      }

      // Applies the layer again in case it changed during the load, then ends the loading state
      // and shows the object.
      mPrefab.layer = ((int)layer + 8);
      mIsLoadNow = false;
      isGameObjectEnable = true;
      mPrefab.renderer.enabled = true;
      mPrefab.SetActiveRecursively(true);

    }
    /// <summary>
    /// プレハブ自体のアクティブ状態を変更する
    /// </summary>
    public void setActive(bool isActive)
    {
      if (mPrefab == null)
      {
        return;
      }
      // Changes the active state of the whole hierarchy; it does nothing before loading.
      mPrefab.SetActiveRecursively(isActive);
    }

    /// <summary>
    /// テクスチャアニメーションを再生する
    /// </summary>
    public void texAnimPlay(string animName)
    {
      // Plays directly, bypassing the request queue, so mAnimNo and texAnimNo still report the
      // earlier animation. Requires a loaded object with a PackedSprite.
      PackedSprite packedSprite = mPrefab.GetComponent<PackedSprite>() as PackedSprite;
      packedSprite.PlayAnim(animName);
    }

    /// <summary>
    /// テクスチャアニメーションを再生する
    /// </summary>
    public void texAnimPlay(int animIndex)
    {
      PackedSprite packedSprite = mPrefab.GetComponent<PackedSprite>() as PackedSprite;
      packedSprite.PlayAnim(animIndex);
    }


    /// <summary>
    /// 描画制御コンポーネントをRemoveする
    /// </summary>
    public void RemoveDrawComponent()
    {
      // After removal OnUpdate stops syncing; the values last copied from the component stay.
      GmObjDrawComponent component = mPrefab.GetComponent<GmObjDrawComponent>();
      if (component != null)
      {
        GameObject.Destroy(component);
      }
    }

    /// <summary>
    /// 初期処理
    /// </summary>
    public override void OnInit()
    {
      base.OnInit();
    }

    /// <summary>
    /// 定期処理
    /// </summary>
    public override void OnUpdate()
    {
      // The order matters: sync from the draw component, check the deferred load, show the
      // indicator while loading, apply animation requests, then draw.
      base.OnUpdate();

      int resultPri = pri;
      if (mPrefab != null)
      {
        mDrawComponent = mPrefab.GetComponent<GmObjDrawComponent>();
        if (mDrawComponent != null)
        {
          posX = mDrawComponent.PosX;
          posY = mDrawComponent.PosY;
          if (mDrawComponent.TexAnimNo != mAnimNo)
          {
            // Goes through the setter, so the component and the request stay consistent.
            texAnimNo = mDrawComponent.TexAnimNo;
          }
          // The component's Pri is added to the sprite's own priority; the sum sets the depth
          // below.
          resultPri += mDrawComponent.Pri;
          colorR = mDrawComponent.ColorR;
          colorG = mDrawComponent.ColorG;
          colorB = mDrawComponent.ColorB;
          alpha = mDrawComponent.Alpha;
        }
      }

      // 遅延ロード
      if (mIsLoadReady == true)
      {
        // The position is made relative to the base layout and tested against the screen widened
        // by a quarter on each side; with SCR_W 640, x must lie from -160 up to but not including
        // 800.
        int x = (int)resultPosX;
        int y = (int)resultPosY;
        GmObjLayout baseLayout = GmMain.GetBaseLayout();
        x -= (int)baseLayout.posX;
        y -= (int)baseLayout.posY;

        if (resultVisible == true &&
            x >= -GmDefine.SCR_W / 4f && x < GmDefine.SCR_W + GmDefine.SCR_W / 4f &&
            y >= -GmDefine.SCR_H / 4f && y < GmDefine.SCR_H + GmDefine.SCR_H / 4f)
        {
          GmMain.gGmMain.StartCoroutine(LoadBase(mFileName, mURL));
          mIsLoadReady = false;
        }
        // Returns every frame while the deferred load waits, so nothing is drawn until loading
        // starts.
        return;
      }

      //読み込み中
      if (mIsLoadNow == true && resultVisible == true)
      {
        if (mIndicatorPrefab == null)
          return;
        // The indicator is placed again only on the first draw or when the position changed.
        if ((!isFirstDraw)
            || (resultPosX != draw_resultPosX)
            || (resultPosY != draw_resultPosY))
        {
          draw_resultPosX = resultPosX;
          draw_resultPosY = resultPosY;

          float scaleRateX = GmDefine.SCR_RATE_X;
          float scaleRateY = GmDefine.SCR_RATE_Y;

          float viewX = resultPosX * scaleRateX;
          float viewY = resultPosY * scaleRateY;

          mTempVec3.x = viewX;
          // Flipped because screen space counts y upward from the bottom, while resultPosY is
          // measured from the top.
          mTempVec3.y = Screen.height - viewY;
          // A higher priority gives a smaller depth; for example, priority 20 sits 10 units nearer
          // than priority 10.
          mTempVec3.z = MAX_PRI - resultPri + 1f;

          // Each layer has its own camera. If it is missing or disabled, the indicator is hidden
          // and the frame ends.
          GameObject go = GmMain.cameraObject[(int)layer];
          Camera baseCam = (go != null) ? go.GetComponent<Camera>() : null;
          if (baseCam != null && baseCam.enabled == true)
          {
            PackedSprite loadingPackedSprite = mIndicatorPrefab.GetComponent("PackedSprite") as PackedSprite;
            if (loadingPackedSprite.RenderCamera != baseCam)
            {
              loadingPackedSprite.RenderCamera = baseCam;
            }
          }
          else
          {
            baseCam = Camera.main;
            if (isGameObjectEnable == true)
            {
              isGameObjectEnable = false;
              mIndicatorPrefab.renderer.enabled = isGameObjectEnable;
              mIndicatorPrefab.SetActiveRecursively(isGameObjectEnable);
            }
            return;
          }
          mIndicatorPrefab.transform.position = baseCam.ScreenToWorldPoint(mTempVec3);
        }
        if (isGameObjectEnable == false)
        {
          isGameObjectEnable = true;
          mIndicatorPrefab.renderer.enabled = isGameObjectEnable;
          mIndicatorPrefab.SetActiveRecursively(isGameObjectEnable);
        }

        return;
      }

      //非表示
      if (mIsLoad == false)
      {
        return;
      }

      if (mPrefab == null)
      {
        return;
      }
      if (mPackedSprite == null)
      {
        return;
      }

      // Applies a queued animation, resetting an out-of-range number to 0, then stops and replays
      // it.
      if (mAnimNew != -1)
      {
        //プレハブの場合は登録位置よりはみ出してはいけない
        if (mAnimNew >= mPackedSprite.animations.Length)
        {
          mAnimNew = 0;
        }
        mAnimNo = mAnimNew;
        mAnimNew = -1;

        if (mPackedSprite != null && mPackedSprite.animations != null && mPackedSprite.animations.Length >= mAnimNo)
        {
          mPackedSprite.StopAnim();
          mPackedSprite.PlayAnim(mAnimNo);
          // With no speed queued, the current multiplier is queued again and mAnimSpeed is set to
          // -1. This forces the block below to apply it to the new animation's own framerate; for
          // example, speed 2 with a 12 fps animation gives 24 fps.
          if (mAnimSpeedNew < 0f)
          {
            mAnimSpeedNew = mAnimSpeed;
            mAnimSpeed = -1f;
          }
          mPackedSprite.UnpauseAnim();
        }
      }

      // The multiplier takes effect only when it changes and an animation is playing; for example,
      // 12 fps at speed 0.5 gives 6 fps.
      if (mAnimSpeedNew >= 0f)
      {
        if (mAnimSpeed != mAnimSpeedNew)
        {
          mAnimSpeed = mAnimSpeedNew;

          if (mPackedSprite != null && mPackedSprite.animations != null && mPackedSprite.IsAnimating())
          {
            float animFPS = mPackedSprite.GetCurAnim().framerate;
            if (animFPS >= 0f)
            {
              mAnimBaseFPS = animFPS;
              float animPlayBackFPS = animFPS * mAnimSpeed;
              mPackedSprite.SetFramerate(animPlayBackFPS);
            }
            else
            {
              Debug.LogWarning(mFileName + ":GetCurAnim().framerate=" + animFPS);
            }
          }
        }
        // The request is cleared even when nothing is playing. The recorded speed then reaches the
        // framerate at the next animation switch, through the requeue above.
        mAnimSpeedNew = -1f;
      }

      // Needs an animation array; the command is cleared either way.
      if (mAnimCommand != 0)
      {
        if (mPackedSprite != null)
        {
          if (mPackedSprite.animations != null)
          {
            switch (mAnimCommand)
            {
              case 1:
                mPackedSprite.PauseAnim();
                break;
              case 2:
                mPackedSprite.UnpauseAnim();
                break;
              case 3:
                mPackedSprite.StopAnim();
                break;
            }
          }
        }
        mAnimCommand = 0;
      }

      if (mAnimFrameNew != -1)
      {
        mAnimFrame = mAnimFrameNew;
        mAnimFrameNew = -1;
        if (mPackedSprite != null)
        {
          // The frame is set within the current animation, mAnimNo.
          mPackedSprite.SetFrame(mAnimNo, mAnimFrame);
        }
      }



      // Drawn only when visible with alpha above 0; otherwise the object is parked off-screen
      // below.
      if (resultVisible == true && alpha > 0f)
      {
        // Position and depth are recomputed only on the first draw or when the position or
        // priority changed.
        if ((!isFirstDraw)
            || (resultPosX != draw_resultPosX)
            || (resultPosY != draw_resultPosY)
            || (mResultPri != resultPri))
        {
          mResultPri = resultPri;
          draw_resultPosX = resultPosX;
          draw_resultPosY = resultPosY;

          float scaleRateX = GmDefine.SCR_RATE_X;
          float scaleRateY = GmDefine.SCR_RATE_Y;

          float viewX = resultPosX * scaleRateX;
          float viewY = resultPosY * scaleRateY;

          mTempVec3.x = viewX;
          // Adds half a pixel to the flipped y.
          mTempVec3.y = Screen.height - viewY + 0.5f;
          mTempVec3.z = MAX_PRI - resultPri + 1f;

          GameObject go = GmMain.cameraObject[(int)layer];
          Camera baseCam = (go != null) ? go.GetComponent<Camera>() : null;
          if (baseCam != null && baseCam.enabled == true)
          {
            if (mPackedSprite.RenderCamera != baseCam)
            {
              mPackedSprite.RenderCamera = baseCam;
            }
          }
          else
          {
            baseCam = Camera.main;
            if (isGameObjectEnable == true)
            {
              isGameObjectEnable = false;
            }
            // A missing camera leaves the -1000 marker, which forces the position to be recomputed
            // on a later frame.
            draw_resultPosX = -1000f;
            draw_resultPosY = -1000f;
            return;
          }
          mPrefab.transform.position = baseCam.ScreenToWorldPoint(mTempVec3);
        }

        // Worked scale: resultScaleX 1 and SCR_RATE_X 1.5 with FIT_X give 1.5 on both axes. With
        // sizeWidth 64 and sizeOrgWidth 128, x becomes 0.75. A size and original size both 0 give
        // NaN, and that scale is skipped.
        if ((!isFirstDraw)
            || (draw_resultScaleX != resultScaleX)
            || (draw_resultScaleY != resultScaleY)
            || (sizeWidth != draw_sizeWidth)
            || (sizeHeight != draw_sizeHeight))
        {
          draw_resultScaleX = resultScaleX;
          draw_resultScaleY = resultScaleY;
          draw_sizeWidth = sizeWidth;
          draw_sizeHeight = sizeHeight;

          float scaleRateX = GmDefine.SCR_RATE_X;
          float scaleRateY = GmDefine.SCR_RATE_Y;

          float scaleX = 1f * resultScaleX * scaleRateX;
          float scaleY = 1f * resultScaleY * scaleRateY;


          switch (scaleType)
          {
            case SCALE_TYPE.FIT_X:
              {
                scaleY = scaleX;
              }
              break;
            case SCALE_TYPE.FIT_Y:
              {
                scaleX = scaleY;
              }
              break;
            case SCALE_TYPE.FIT_XY:
              {
              }
              break;
          }

          scaleX = scaleX * sizeWidth / sizeOrgWidth;
          scaleY = scaleY * sizeHeight / sizeOrgHeight;

          mTempVec3.x = scaleX;
          mTempVec3.y = scaleY;
          mTempVec3.z = 1f;
          if (float.IsNaN(mTempVec3.x) == false && float.IsNaN(mTempVec3.y) == false)
          {
            mPrefab.transform.localScale = mTempVec3;
          }
        }


        // Colour and alpha are sent to the sprite only when one of them changed since the last
        // draw.
        if ((!isFirstDraw)
            || colorR != draw_colorR
            || colorG != draw_colorG
            || colorB != draw_colorB
            || alpha != draw_alpha)
        {
          draw_colorR = colorR;
          draw_colorG = colorG;
          draw_colorB = colorB;
          draw_alpha = alpha;
          mColorObj.r = colorR;
          mColorObj.g = colorG;
          mColorObj.b = colorB;
          mColorObj.a = alpha;
          mPackedSprite.SetColor(mColorObj);
        }

        // Rotation is applied every drawn frame, with no change check.
        mPrefab.transform.localRotation = Quaternion.Euler(new Vector3(rot_x, rot_y, rot_z));

        if (!isFirstDraw || !isGameObjectEnable)
        {
          isGameObjectEnable = true;
        }


        // After the first full draw, later frames update only what changed. LoadBase and Unload
        // reset it to false.
        if (!isFirstDraw)
        {
          isFirstDraw = true;
        }
      }
      else
      {
        //非表示

        if ((draw_resultPosX != -1000f) || (draw_resultPosY != -1000f))
        {
          // Moves the hidden sprite to -1000 through the main camera once; the marker stops this
          // from repeating each frame.
          draw_resultPosX = -1000f;
          draw_resultPosY = -1000f;
          mTempVec3.x = -1000f;
          mTempVec3.y = -1000f;
          mTempVec3.z = -1000f;
          mPrefab.transform.position = UnityEngine.Camera.main.ScreenToWorldPoint(mTempVec3);
        }
        if (isGameObjectEnable == true)
        {
          isGameObjectEnable = false;
        }
      }
    }

    /// <summary>
    /// リリース
    /// </summary>
    public override void OnRelease()
    {
      // Unloads first, so the pool count drops before the base release runs.
      Unload();
      base.OnRelease();
    }

    /// <summary>
    /// 開放処理
    /// </summary>
    public void Unload()
    {
      int num;
      mIsLoad = false;
      mIsLoadNow = false;

      if (mPrefab != null)
      {
        mPrefab.SetActiveRecursively(true);

        // Lowers the count of the pool entry named after mFileName. At 0 the entry is removed from
        // all three lists; for example, a count of 2 becomes 1 and the entry is kept.
        num = mMaterialList.Count;
        for (int i = 0; i < num; i++)
        {
          Material mat = (mMaterialList[i] as Material);
          if (mat != null)
          {
            if (mat.name.Equals(mFileName))
            {
              int? useCount = mMaterialUseCountList[i] as int?;
              if (useCount.HasValue)
              {
                useCount -= 1;
              }
              mMaterialUseCountList[i] = useCount;
              if (useCount == 0 && useCount.HasValue == true)
              {
                mMaterialUseCountList.Remove(mMaterialUseCountList[i]);
                mMaterialList.Remove(mMaterialList[i]);
                mTextureList.Remove(mTextureList[i]);


              }

              break;
            }
          }
        }

        GameObject.Destroy(mPrefab);
      }
      if (mIndicatorPrefab != null)
      {
        GameObject.Destroy(mIndicatorPrefab);
        mIndicatorPrefab = null;
      }
      // The animation is reset so that the next load plays animation 0.
      mPrefab = null;
      mPackedSprite = null;
      sizeWidth = 0f;
      sizeHeight = 0f;

      textureWidth = 0f;
      textureHeight = 0f;

      mAnimNew = 0;
      mAnimNo = -1;
      isFirstDraw = false;
    }
    /// <param name="r">色のR値の割合</param>
    /// <param name="g">色のG値の割合</param>
    /// <param name="b">色のB値の割合</param>
    public void SetColor(float r, float g, float b)
    {
      // Takes effect on the next drawn frame; alpha is unchanged. With a draw component attached,
      // OnUpdate replaces these values from it.
      colorR = r;
      colorG = g;
      colorB = b;
    }
    /// <summary>
    /// GmObjSpriteのコンポーネントを検索し、見つけた場合、コールバックを処理する
    /// </summary>
    private static void _findButton(GmObjLayout lyt, string objName, System.Action<GmObjSprite, GmObjLayout> objGetSuccessCallback)
    {
      // Looks the name up in the layout. A missing layout, missing object or non-sprite object
      // logs an error and skips the callback.
      string logTag = "_findButton";

      if (lyt == null)
      {
        Debug.LogError(logTag + "--- レイアウトが存在していません");
        return;
      }

      GmObjSprite s = lyt.FindObject(objName) as GmObjSprite;

      if (s == null)
      {
        Debug.LogError(logTag + "--- レイアウト[" + lyt.name + "からボタンオブジェクト[" + objName + "]を取得することができませんでした");
        return;
      }
      objGetSuccessCallback(s, lyt);
    }

    /// <summary>
    /// 指定スプライトオブジェクトのvisibleを切り替える
    /// </summary>
    public static void SetVisible(GmObjLayout lyt, string objName, bool visible)
    {
      _findButton(lyt, objName, (GmObjSprite obj, GmObjLayout layout) =>
      {
        obj.visible = visible;
      });
    }

    /// <summary>
    /// 指定スプライトオブジェクトのアニメーションを切り替える
    /// </summary>
    public static void SetTexAnimNo(GmObjLayout lyt, string objName, int animNo)
    {
      _findButton(lyt, objName, (GmObjSprite obj, GmObjLayout layout) =>
      {
        // Uses the texAnimNo setter, so an attached draw component stays in step.
        obj.texAnimNo = animNo;
      });
    }
    
    /// <summary>
    /// 指定スプライトオブジェクトのScaleXを切り替える
    /// </summary>
    public static void SetScaleX(GmObjLayout lyt, string objName, float scaleX)
    {
      _findButton(lyt, objName, (GmObjSprite obj, GmObjLayout layout) =>
      {
        // Sets the base scale; OnUpdate uses the result in its scale step.
        obj.scaleX = scaleX;
      });
    }

    /// <summary>
    /// 指定スプライトオブジェクトのScaleYを切り替える
    /// </summary>
    public static void SetScaleY(GmObjLayout lyt, string objName, float scaleY)
    {
      _findButton(lyt, objName, (GmObjSprite obj, GmObjLayout layout) =>
      {
        obj.scaleY = scaleY;
      });
    }

    /// <summary>
    /// 指定スプライトオブジェクトのx,y座標を返却する
    /// </summary>
    public static void getPos(GmObjLayout layout, string objName,out float x, out float y )
    {
      // Both outputs stay 0 when the sprite is not found. The values are posX and posY, not the
      // resolved result position.
      float _x = 0;
      float _y = 0;
      _findButton(layout, objName, (GmObjSprite obj, GmObjLayout lyt) =>
      {
        _x = obj.posX;
        _y = obj.posY;
      });
      x = _x;
      y = _y;
    }

    /// <summary>
    /// 指定スプライトオブジェクトのx,y座標を変更する
    /// </summary>
    public static void setPos(GmObjLayout layout, string objName, float x, float y)
    {
      _findButton(layout, objName, (GmObjSprite obj, GmObjLayout lyt) =>
      {
        // Sets posX and posY directly, unlike the instance setPos. With a draw component attached,
        // the next OnUpdate replaces them with the component's values.
        obj.posX = x;
        obj.posY = y;
      });
    }
  }

}
