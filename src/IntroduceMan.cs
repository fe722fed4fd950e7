/*
 * Keeps the record described above in one PlayerPrefs entry, reached through the instance returned
 * by DefaultManager. Every read decrypts the whole entry with readUserIdInfo and checks both
 * salts. Every change rebuilds all fields and writes the whole entry back, so no field is edited
 * in place. getUserId also moves a positive plain integer stored under the same key into the
 * encrypted form. A stored record with only five fields is read as having an empty other-app list.
 */
using UnityEngine;
using System;

/****************************************************************/
/** 紹介者数とフレンド数を管理するクラス **/
/** 
 *  ・PlayerPrefs に暗号化して保存 ( ':' 区切り )
 *  ・1番目が UserId 
 *  ・2番目が 紹介者人数
 *  ・3番目が フレンド人数
 *  ・4番目が 他のアプリのID  
 * **/
/****************************************************************/

public class IntroduceMan  
{
    /// <summary>
    /// Created on first call to DefaultManager. The constructor is protected, so other code gets
    /// the instance through that method.
    /// </summary>
    private static IntroduceMan gDefaultManager;
	/// <summary>
	/// KeySize and BlockSize are both 256 bits, so the key and IV strings must each give exactly 32
	/// bytes under ASCII encoding.
	/// </summary>
	private string _keyForRJ256 = "PLACEHOLDER_KEY_0000000000000000";
	private string _vectorForRJ256 = "PLACEHOLDER_IV_00000000000000000";
 
    protected IntroduceMan() {

    }

    /* ---------- 定数値 ------------ */
    private static int _maxIntroducePresent = 10;
    private static int _maxFriendPresent = 10;
    /// <summary>
    /// The same key holds both the plain integer checked by getUserId and the Base64 ciphertext.
    /// </summary>
    private static string IntroduceManUserIdAndPresentCountKey = "user_id";
    private static string _saltBefore = "SALT_PRE";
    /// <summary>
    /// Neither salt may contain ':', because the record is split on it. The trailing salt is
    /// compared only over its own length.
    /// </summary>
    private static string _saltAfter = "PLACEHOLDER_SALT_000000000000000";

    /////////////////////////////////////////////// 

    public static IntroduceMan DefaultManager()
    {
        if(gDefaultManager == null)
        {
            gDefaultManager = new IntroduceMan();
        }
        return gDefaultManager;
    }

    /////////////////////////// 他のアプリで紹介し合ったかどうか
    public bool isRegisteredOtherAppId( string appId )
    {
        string otherAppList = getInfo( 4 );

        // A value shorter than three characters is treated as no list at all.
        if( otherAppList == null || otherAppList.Length < 3 ) return false; 

        string [] otherAppArr = otherAppList.Split( ',' );
        foreach( string otherAppId in otherAppArr ) {
            // Exact, case-sensitive match against each comma-separated entry.
            if( appId.Equals( otherAppId ) ) return true;
        }

        return false;
    }

    public void addOtherAppId(string appId)
    {
        // Ids already present are skipped. With no valid stored record nothing is written, so
        // setUserId or the migration in getUserId has to have created one first.
        if( isRegisteredOtherAppId( appId ) ) return;
        string[] userIdInfo = readUserIdInfo();
        if( userIdInfo == null ) return;

        string addMessage = getInfo( 4 );

        string regMessage;  
        if( addMessage == null || addMessage.Length == 0 ) {
            regMessage = appId;
        } else {
            // For example, a stored "a" plus "b" becomes "a,b".
            regMessage = addMessage + ',' + appId;
        }

        // The two counts are written back exactly as the strings that were read.
        writeUserIdInfo( userIdInfo[ 1 ], userIdInfo[ 2 ], userIdInfo[ 3 ], regMessage );
    }

    //////////////////////////////////////////////////////////////////

    /* ------------ ユーザーID取得処理 ------------*/
    public string getUserId()
    {
        // A positive integer here marks the older plain form. A missing key gives the default 0.
        int oldUserId = PlayerPrefs.GetInt( IntroduceManUserIdAndPresentCountKey, 0 );

        if(oldUserId > 0)
        {
            PlayerPrefs.DeleteKey( IntroduceManUserIdAndPresentCountKey );
            // The plain key is deleted first, then the same key is rewritten as an encrypted
            // record with both counts at 0 and an empty app list.
            writeUserIdInfo( "" + oldUserId, 0, 0, string.Empty );
            return "" + oldUserId;
        }

        string userIdInfo = PlayerPrefs.GetString( IntroduceManUserIdAndPresentCountKey, "" );
        if( userIdInfo.Length == 0 )
        {
            Debug.Log( "userIdInfo.Length == 0" );
            return string.Empty;
        }

        // The check above only shows that something is stored. This returns null if decryption
        // yields too few fields or mismatched salts.
        string[] plainArea = readUserIdInfo(); 
        

        if(plainArea == null )
        {
            return string.Empty;
        }
        return plainArea[1];
    }

    public void setUserId(string userId)
    {
        // Overwrites the whole record, so both counts return to 0 and the app list is emptied.
        writeUserIdInfo(userId, 0, 0, string.Empty);
    }

    /* ---------- userId, introduceCount, friendCount をセーブ ------------- */
    private void writeUserIdInfo( string userId, int introduceCount, int friendCount, string otherAppList )
    {
        writeUserIdInfo( userId, "" + introduceCount, "" + friendCount, otherAppList);
    }

    private void writeUserIdInfo(string userId, string introduceCount, string friendCount, string otherAppList )
    {
        // User "42" with counts 0 and 1 and no apps gives _saltBefore:42:0:1::_saltAfter, six
        // fields with an empty fifth. No value may contain ':'.
        string textForSave = _saltBefore + ":" + userId + ":" + introduceCount + ":" + friendCount
                    + ":" + otherAppList + ":" + _saltAfter;
        string publicEncryptText = EncryptRJ256( _keyForRJ256, _vectorForRJ256, textForSave );

        PlayerPrefs.SetString( IntroduceManUserIdAndPresentCountKey, publicEncryptText );
        // Writes the preferences out now instead of waiting for the application to quit.
        PlayerPrefs.Save();
     
    }

    /**
     *      return: string[0] = _saltBefore
     *      return: string[1] = userId
     *      return: string[2] = introduceCount
     *      return: string[3] = friendCount
     *      return: string[4] = otherApp         */
    private string[] readUserIdInfo()
    {

        {
            /* ------ 余計な文字を取り除き、ロードした内容を分割する ------ */
            string cryptText = PlayerPrefs.GetString( IntroduceManUserIdAndPresentCountKey, "" );

            if( cryptText.Length == 0) {
                return null;
            }

            // Convert.FromBase64String throws on text that is not valid Base64, and no method in
            // this class catches it.
            string decryptText = DecryptRJ256( _keyForRJ256, _vectorForRJ256, cryptText );

            string [] splitArea = decryptText.Split( ':' );

            if ( splitArea.Length < 5) {
                return null;
            }
            // Five fields means no other-app field. The array is widened to six with an empty
            // string at index 4 and the salt at index 5, so callers can always read index 4.
            if( splitArea.Length == 5 )
            {
                string[] changeArea = new string[6];
                changeArea[0] = splitArea[ 0 ];
                changeArea[1] = splitArea[ 1 ];
                changeArea[2] = splitArea[ 2 ];
                changeArea[3] = splitArea[ 3 ];
                changeArea[4] = string.Empty;
                changeArea[5] = splitArea[ 4 ];

                splitArea = changeArea;
            }

            if( splitArea[ 5 ].Length < _saltAfter.Length ) {
                return null;
            }

            // The decrypted text ends in NUL characters from zero padding and the spare buffer
            // byte. Cutting to the salt's length drops them before the comparison.
            splitArea[ 5 ] = splitArea[ 5 ].Substring( 0, _saltAfter.Length );
            if( !splitArea[ 0 ].Equals( _saltBefore ) || !splitArea[ 5 ].Equals( _saltAfter ) ) {
                return null;
            }

            return splitArea;
        }
    }

    private string getInfo( int index )
    {
        string[] area = readUserIdInfo();
        if( area == null ) return null;

        // Valid indices are 0 to 5. An empty field comes back as null, not as an empty string.
        string info = area[ index ];
        if( info.Length == 0 ) return null;

        return info;
    }

    private int getInfoByInt( int index )
    {
        string str = getInfo( index );
        int intValue = 0;

        try {

            // TryParse returns false for null or non-numeric text, so a missing or bad field reads
            // as 0.
            if( Int32.TryParse( str, out intValue ) ) {
                return intValue;
            } 
        } catch( System.Exception exception ){
            return 0;        
        }
        return 0;
    }

    private int getIntroducePresentCount()
    {
        return getInfoByInt( 2 );
    }

    private int getFriendPresentCount()
    {
        return getInfoByInt( 3 );
    }

    public bool canAddIntroducePresentCount()
    {
        int introduceCount = getIntroducePresentCount() ;
        // Below 10 gives true. With no stored record the count reads as 0, so this also gives
        // true.
        if( introduceCount < _maxIntroducePresent ) { 
            return true;
        } else {
            return false;
        }
    }

    public bool canAddFriendPresentCount()
    {
        int friendCount = getFriendPresentCount() ;
        if(  friendCount < _maxFriendPresent ) { 
            return  true;
        } else {
            return  false;
        }
    }

    public void addIntroducePresentCount(int count)
    {
        string[] area = readUserIdInfo();
        if(area == null || area.Length < 5) {
            return;
        }

        string userId = area[ 1 ];
        string introduceCountInfo = area[ 2 ];
        string friendCountInfo = area[ 3 ];

        int introduceCount = 0;

        try {
            // If parsing fails, TryParse leaves the value at 0, so the stored count becomes 1.
            if( Int32.TryParse( introduceCountInfo, out introduceCount ) ) 
            {
            
            }
        } catch ( System.Exception exception ){
            return;
        }

        // The stored count rises by exactly one per call.
        introduceCount++;


        writeUserIdInfo( userId, "" + introduceCount, friendCountInfo, area[ 4 ] );
    }

    public void addFriendPresentCount(int count)
    {
        string[] userIdInfo = readUserIdInfo();
        if(userIdInfo == null || userIdInfo.Length < 5 ) {
            return;
        }

        string userId = userIdInfo[ 1 ];
        string introduceCount = userIdInfo[ 2 ];
        string friendCount = userIdInfo[ 3 ];

        int friendCountact = 0;

        try {
            if( Int32.TryParse( friendCount, out friendCountact ) ) 
            {
            
            }
        } catch ( System.Exception exception ){
            return;
        }

        friendCountact++;

        // The introduce count string and the app list at index 4 are kept as read.
        writeUserIdInfo( userId, introduceCount, "" + friendCountact, userIdInfo[ 4 ] );
    }


    public string EncryptRJ256( string prm_key, string prm_iv, string prm_text_to_encrypt ) {
        var key = prm_key;
        
        string text_to_encrypt = prm_text_to_encrypt;
        System.Security.Cryptography.RijndaelManaged rijndael = new System.Security.Cryptography.RijndaelManaged();

        //Paddingを指定しないと、入力長が16byteの倍数の時に、以下のエラーとなる
        //The input buffer is either corrupt or too small for a padded block.
        rijndael.Padding = System.Security.Cryptography.PaddingMode.Zeros;
        rijndael.Mode = System.Security.Cryptography.CipherMode.CBC;
        // A 256-bit block is a Rijndael setting outside AES's fixed 128-bit block. The output can
        // only be read back by the matching Rijndael-256 settings in DecryptRJ256.
        rijndael.KeySize = 256;
        rijndael.BlockSize = 256;

        // Encoding.ASCII replaces non-ASCII characters with '?', so such characters in the key, IV
        // or text do not survive the round trip.
        var valueKey = System.Text.Encoding.ASCII.GetBytes( key );
        var valueIv = System.Text.Encoding.ASCII.GetBytes( prm_iv );

        System.Security.Cryptography.ICryptoTransform encryptor = rijndael.CreateEncryptor( valueKey, valueIv );
        
        System.IO.MemoryStream memory = new System.IO.MemoryStream();
        System.Security.Cryptography.CryptoStream stream = new System.Security.Cryptography.CryptoStream(memory, encryptor, System.Security.Cryptography.CryptoStreamMode.Write);
        
        var rawText = System.Text.Encoding.ASCII.GetBytes( text_to_encrypt );
        stream.Write( rawText, 0, rawText.Length );
        // Zero padding fills the last 32-byte block, so the ciphertext length is always a multiple
        // of 32.
        stream.FlushFinalBlock();

        var encrypt = memory.ToArray();

        return System.Convert.ToBase64String( encrypt );
    }
    
    
    
    public string DecryptRJ256( string prm_key, string prm_iv, string prm_text_to_decrypt ) {
        
        var key = prm_key;
        
        string text_to_decrypt = prm_text_to_decrypt;
        System.Security.Cryptography.RijndaelManaged rijndael = new System.Security.Cryptography.RijndaelManaged();

        rijndael.Padding = System.Security.Cryptography.PaddingMode.Zeros;
        rijndael.Mode = System.Security.Cryptography.CipherMode.CBC;
        rijndael.KeySize = 256;
        rijndael.BlockSize = 256;

        var valueKey = System.Text.Encoding.ASCII.GetBytes( key );
        var valueIv = System.Text.Encoding.ASCII.GetBytes( prm_iv );
        
        System.Security.Cryptography.ICryptoTransform decryptor = rijndael.CreateDecryptor( valueKey, valueIv );

        var decrypt = System.Convert.FromBase64String( text_to_decrypt );

        // The plaintext is never longer than the ciphertext, so bytes beyond it stay 0 and the
        // returned string ends in NUL characters.
        var buffer = new byte[decrypt.Length + 1];

        System.IO.MemoryStream memory = new System.IO.MemoryStream( decrypt );
        System.Security.Cryptography.CryptoStream stream = new System.Security.Cryptography.CryptoStream(memory, decryptor, System.Security.Cryptography.CryptoStreamMode.Read);
        
        
        stream.Read( buffer, 0, buffer.Length );
        return System.Text.Encoding.ASCII.GetString( buffer );
    }

}
