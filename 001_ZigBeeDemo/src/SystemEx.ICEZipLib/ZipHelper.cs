using ICSharpCode.SharpZipLib.Zip;

namespace SystemEx.ICEZipLib
{
    /// <summary>
    /// 压缩帮助类(基于 SharpZipLib)
    /// </summary>
    public class ZipHelper
    {
        /// <summary>
        /// 把目录下的所有文件压缩成带密码的 zip 文件
        /// </summary>
        /// <param name="zipFile">zip 文件</param>
        /// <param name="password">密码</param>
        /// <param name="folder">要压缩的目录</param>
        public void Compress(string zipFile, string password, string folder)
        {
            FastZip fastZip = new FastZip();
            fastZip.Password = password;
            fastZip.CreateZip(zipFile, folder, true, null);
        }
    }
}
