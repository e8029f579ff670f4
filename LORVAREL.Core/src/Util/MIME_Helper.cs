/*
 * Maps file extensions to MIME types and usually confirms the match from the content. An extension
 * must first appear in map_ext_mimetype. A content check then decides between that type and null:
 * either a fixed leading-byte signature from map_ext_header or a stream function from
 * map_ext_header_specialCheck. The FileInfo overload strips the dot and passes the extension to
 * the FileInfo-and-extension overload, which opens the file. The byte-array overload checks a
 * buffer that is already in memory. Two separate helpers format byte counts for display and test
 * whether a small file is plain text.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace LORVAREL.Core.Util{
    public static class MIME_Helper{

        /// <summary>
        /// Divides by 1024 until the value is below 1024 or TB is reached. For example, 1536
        /// becomes 1.5 KB after one division. Values of 1024 TB and more stay in TB.
        /// </summary>
        public static string FormatedFileSize(long bytecount){
            string[] sizes = { "Byte", "KB", "MB", "GB", "TB" };
            double len = bytecount;
            int order = 0;
            while(len >= 1024 && order < sizes.Length-1){
                len /= 1024;
                order++;
            }
            // The 0.# pattern keeps at most one decimal and drops a trailing zero, so 1024 prints
            // as 1 KB. The current culture chooses the decimal separator.
            return string.Format("{0:0.#} {1}", len, sizes[order]);
        }
        /// <summary>
        /// FileInfo.Extension includes the leading dot, which is removed so the key matches the
        /// dot-less map entries. A missing file throws IOException before any lookup.
        /// </summary>
        public static string GetMimeType(FileInfo file){
            
            if(!file.Exists){
                throw new IOException("Datei nicht vorhanden.");
            }

            var ext = file.Extension;

            if(string.IsNullOrWhiteSpace(ext)){
                return null;
            }

            if(ext[0] == '.'){
                ext = ext.Remove(0,1);
            }

            return GetMimeType(file,ext);
        }
        public static string GetMimeType(string ext){
            if(string.IsNullOrWhiteSpace(ext)){
                return null;
            }

            if(ext[0] == '.'){
                ext = ext.Remove(0,1);
            }
            
            if(map_ext_mimetype.TryGetValue(ext,out var mimeType)){
                return mimeType;
            }
            return null;
        }

        /// <summary>
        /// Expects the extension without its dot. The type is returned only if the file passes the
        /// check registered for the extension. An extension with neither a header nor a special
        /// check yields null.
        /// </summary>
        public static string GetMimeType(FileInfo file,string ext){

            if(!map_ext_mimetype.TryGetValue(ext,out var mimeType)){
                return null;
            }

            if(map_ext_header.TryGetValue(ext,out var fileHeader)){
                // An empty header, as registered for txt, accepts the extension without opening
                // the file.
                if(fileHeader.Length == 0){
                    return mimeType;
                }
                // FileShare.ReadWrite allows reading the header while another process has the file
                // open for writing.
                using(var fs = new FileStream(file.FullName,FileMode.Open,FileAccess.Read,FileShare.ReadWrite)){
                    if(!CheckHeaderFromStream(fileHeader,fs)){
                        return null;
                    }
                }
            }else if(map_ext_header_specialCheck.TryGetValue(ext,out var checker)){
                using(var fs = file.OpenRead()){
                    if(!checker(fs)){
                        return null;
                    }
                }
            }else{
                return null;//kein Header für die Extension definiert
            }

            return mimeType;    
        }

        /// <summary>
        /// Only map_ext_header is consulted here, so an extension that has only a special check,
        /// such as mp3, gives null.
        /// </summary>
        public static string GetMimeType(byte[] data,string ext){

            if(!map_ext_mimetype.TryGetValue(ext,out var mimeType)){
                return null;
            }

            if(!map_ext_header.TryGetValue(ext,out var fileHeader)){
                return null;
            }

            if(fileHeader.Length == 0){
                return mimeType;
            }

            if(data == null || data.Length < fileHeader.Length){
                return null;
            }
            
            // The stream covers just the first fileHeader.Length bytes, which is exactly what the
            // comparison reads.
            using(var s = new MemoryStream(data,0,fileHeader.Length)){
                if(!CheckHeaderFromStream(fileHeader,s)){
                    return null;
                }
            }

            return mimeType;
        }

        /// <summary>
        /// Reads as many bytes as the header has from the stream's current position. It compares
        /// them position by position and returns false at the first difference.
        /// </summary>
        private static bool CheckHeaderFromStream(byte[] desriedHeader,Stream ofs){
            var readHeader = new byte[desriedHeader.Length];
            if(desriedHeader.Length == ofs.Read(readHeader,0,desriedHeader.Length)){
                for(int i=0;i<readHeader.Length;i++){
                    if(desriedHeader[i] != readHeader[i])
                        return false;
                }
            }
            return true;
        }

        public static bool IsValidTxtFile(FileInfo file){
            if(file.Length > 1024*1024) return false;
            var txt = File.ReadAllText(file.FullName);
            
            for(int i=0;i<txt.Length;i++){
                if(char.IsControl(txt[i]) && txt[i] != '\n' && txt[i] != '\r' && txt[i] != '\t'){
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Leading-byte signatures. A map_ext_header entry points to one of these, and a file
        /// matches when its first bytes equal that array.
        /// </summary>
        private static readonly byte[] BMP = {0x42, 0x4D}; //BM
        private static readonly byte[] MS_OFFICE_FILE = {0xd0, 0xcf, 0x11, 0xe0, 0xa1, 0xb1, 0x1a, 0xe1}; //doc, xls, ppt, msg
        private static readonly byte[] EXE_DLL = {0x4d, 0x5a}; //from 16bit dos fileabis
        private static readonly byte[] GIF = {0x47, 0x49, 0x46, 0x38}; //GIF87a GIF89a
        private static readonly byte[] ICO = {00, 00, 0x01, 00}; //icon
        private static readonly byte[] JPG = {0xff, 0xd8, 0xff}; //most of them
        private static readonly byte[] MP3 = {0xff, 0xfb, 0x30}; //others + audio not covered
        private static readonly byte[] OGG = {0x4F, 0x67, 0x67, 0x53, 0x00, 0x02, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00}; 
        private static readonly byte[] PDF = {0x25, 0x50, 0x44, 0x46, 0x2d, 0x31, 0x2e};
        private static readonly byte[] PNG = {0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52};
        private static readonly byte[] RAR = {0x52, 0x61, 0x72, 0x21, 0x1A, 0x07, 0x00};
        private static readonly byte[] SWF = {0x46, 0x57, 0x53};
        private static readonly byte[] TIFF = {0x49, 0x49, 0x2A, 0x00};
        private static readonly byte[] TORRENT = {0x64, 0x38, 0x3A, 0x61, 0x6E, 0x6E, 0x6F, 0x75, 0x6E, 0x63, 0x65};
        private static readonly byte[] TTF = {0x00, 0x01, 0x00, 0x00, 0x00};
        private static readonly byte[] WAV_AVI = {0x52, 0x49, 0x46, 0x46};
        private static readonly byte[] WMV_WMA = {0x30, 0x26, 0xB2, 0x75, 0x8E, 0x66, 0xCF, 0x11, 0xA6, 0xD9, 0x00, 0xAA, 0x00, 0x62, 0xCE, 0x6C};
        private static readonly byte[] ZIP_OOXML = {0x50, 0x4B, 0x03, 0x04, 0x14, 0x00, 0x06};
        private static readonly byte[] ZIP = {0x50, 0x4B, 0x03, 0x04};

        /// <summary>
        /// Keys are extensions without a dot, compared case-insensitively, so "JPG" and "jpg" both
        /// match. Every GetMimeType overload looks here first.
        /// </summary>
        public static readonly Dictionary<string,string> map_ext_mimetype = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase){
            {"jpg","image/jpeg"},
            {"jpeg","image/jpeg"},
            {"png","image/png"},
            {"pdf","application/pdf"},
            {"docx","application/vnd.openxmlformats-officedocument.wordprocessingml.document"},
            {"xlsx","application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"},
            {"pptx","application/vnd.openxmlformats-officedocument.presentationml.presentation"},
            {"doc","application/msword"},
            {"xls","application/vnd.ms-excel"},
            {"ppt","application/vnd.ms-powerpoint"},
            {"txt","text/plain"},
            {"msg","application/vnd.ms-outlook"},
            {"mp3","audio/mpeg"}
        };
        private static readonly Dictionary<string,byte[]> map_ext_header = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase){
            {"jpg",JPG},
            {"jpeg",JPG},
            {"png",PNG},
            {"pdf",PDF},
            {"docx",ZIP_OOXML},
            {"xlsx",ZIP_OOXML},
            {"pptx",ZIP_OOXML},
            {"doc",MS_OFFICE_FILE},
            {"xls",MS_OFFICE_FILE},
            {"ppt",MS_OFFICE_FILE},
            {"txt",new byte[]{}},
            {"msg",MS_OFFICE_FILE}
        };

        /// <summary>
        /// Checks for formats that have no single fixed header. Each function reads from the start
        /// of a fresh stream and returns whether the content fits.
        /// </summary>
        private static readonly Dictionary<string,Func<Stream,bool>> map_ext_header_specialCheck = new Dictionary<string, Func<Stream, bool>>(StringComparer.OrdinalIgnoreCase){
            {"mp3",s => {
                byte[] buffer = new byte[2];
                if(s.Read(buffer,0,buffer.Length) == buffer.Length){
                    // BitConverter builds word, mask and expected from two bytes in the same
                    // order, so machine byte order cancels out. The first byte must be 0xff. The
                    // second must be 0xfa once its lowest bit is cleared, so both 0xfa and 0xfb
                    // pass.
                    var word = BitConverter.ToUInt16(buffer,0);
                    
                    var mask = BitConverter.ToUInt16(new byte[]{0xff,0xfe },0);
                    var expected =  BitConverter.ToUInt16(new byte[]{0xff,0xfa},0);
                    return (word & mask) == expected;
                }
                return false;
            }}
        };

    }
}
