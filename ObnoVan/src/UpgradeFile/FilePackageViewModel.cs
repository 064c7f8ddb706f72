/*
 * Turns a raw firmware file into an upgrade package: a 256-byte header, the file bytes, then a
 * one-byte sum check. ImportUpgradeFile must run first, because it loads the bytes into
 * m_byFileData and fills in the name, path and time that BytePackage and the export command use.
 * Each step appends localized status lines to FilePackageModel.ListState. SaveFile writes the
 * package and reports success or failure. If building the header throws, BytePackage returns an
 * empty array, which SaveFile reports as a failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Input;
using SoldeTia.UpgradeFile;
using ObnoVan.Commands;
using SoldeTia;
using log4net;
using GalaSoft.MvvmLight.Messaging;

namespace ObnoVan.UpgradeFile
{
    public class FilePackageViewModel: ViewModelBase
    {
        CFilePackageModel m_cFilePackage;
        /// <summary>
        /// 文件内存
        /// </summary>
        byte[] m_byFileData;
        public CFilePackageModel FilePackageModel
        {
            get { return m_cFilePackage; }
            set
            {
                m_cFilePackage = value;
                OnPropertyChanged("FilePackageModel");
            }
        }

        public FilePackageViewModel() {
            m_cFilePackage = new CFilePackageModel();
        }

        /// <summary>
        /// 导入原始文件
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        public bool ImportUpgradeFile(string strFileName)
        {
            // File.ReadAllBytes isn't guarded here, so a missing or unreadable file throws to the
            // caller after ListState has been cleared. An empty file gives the parse error and
            // returns false.
            FilePackageModel.ListState.Clear();
            m_byFileData = File.ReadAllBytes(strFileName);
            if (m_byFileData == null || m_byFileData.Length <= 0)
            {
                FilePackageModel.ListState.Add(MainViewModel.GetTextValue("ParseError"));
                return false;
            }
            FilePackageModel.ListState.Add(MainViewModel.GetTextValue("AddFileOK"));
            FilePackageModel.ListState.Add(MainViewModel.GetTextValue("Path") + strFileName);
            FilePackageModel.ListState.Add(MainViewModel.GetTextValue("Length")
                + (long)m_byFileData.Length + "Byte");

            FileInfo infoFile = new FileInfo(strFileName);
            // Stored as culture-formatted text. The header later keeps only its first 17 ASCII
            // bytes.
            FilePackageModel.FileCreateTime = infoFile.LastWriteTime.ToString();
            // The trailing backslash lets the export command append the file name directly.
            FilePackageModel.FilePath = Path.GetDirectoryName(strFileName) + "\\";
            FilePackageModel.FileNameWithoutExtension = Path.GetFileNameWithoutExtension(strFileName);
            // Defaults the firmware name to the file name. It can be edited before export.
            FilePackageModel.FirmwareInfo = FilePackageModel.FileNameWithoutExtension;

            return true;
        }

        /// <summary>
        /// 导出升级文件
        /// </summary>
        public ICommand ExportFileCmd
        {
            get
            {
                return new DelegateCommand<object>((obj) =>
                {
                    // Writes the package next to the source with a ".sbin" extension. For example,
                    // the source "fw\app.bin" is exported to "fw\app.sbin".
                    SaveFile(FilePackageModel.FilePath + m_cFilePackage.FileNameWithoutExtension + ".sbin");

                });
            }
        }

        /// <summary>
        /// 将源文件转为固件升级文件并存储
        /// </summary>
        /// <param name="strFileName"></param>
        public bool SaveFile(string strFileName)
        {
            // An empty result means packing failed, for example when no file was imported or a
            // header field didn't fit.
            byte[] byFile = BytePackage();
            if (byFile == null || byFile.Length == 0)
            {
                FilePackageModel.ListState.Add(MainViewModel.GetTextValue("GenerateFail"));
                return false;
            }

            try
            {
                // FileMode.Create overwrites any existing file of the same name.
                using (FileStream writeFile = new FileStream(strFileName, System.IO.FileMode.Create, FileAccess.Write))
                {
                   writeFile.Write(byFile, 0, byFile.Length);
                }
                FilePackageModel.ListState.Add(MainViewModel.GetTextValue("GenerateOK"));
                FilePackageModel.ListState.Add(MainViewModel.GetTextValue("Path") + strFileName);
                FilePackageModel.ListState.Add(MainViewModel.GetTextValue("HardInfo") + m_cFilePackage.HardwareInfo);
                FilePackageModel.ListState.Add(MainViewModel.GetTextValue("SoftInfo") + m_cFilePackage.SoftwareInfo);
                
                return true;
            }
            catch (Exception)
            {
                Console.WriteLine("ExportFileCmd-->Exception!");
                FilePackageModel.ListState.Add(MainViewModel.GetTextValue("GenerateFail"));
                return false;
            }
        }

       
        /// <summary>
        /// 将信息进行封装以及添加文件校验和
        /// </summary>
        /// <returns></returns>
        private byte[] BytePackage()
        {
            // Output size is 256 + N + 1 bytes. For example, a 1000-byte file gives 1257 bytes.
            List<byte> bufZN = new List<byte>();
            try
            {
                // Fixed-size header. Bytes not filled by the fields below stay zero.
                byte[] privateDate = new byte[256];

                int startIndex = 0;
                // 固件名称[7]
                byte[] StrData;
                string firmwareName = m_cFilePackage.FirmwareInfo.Trim();
                // The name takes exactly 7 bytes in both branches: shorter names are zero-padded
                // and longer ones truncated. For example, "FW" takes bytes 0 and 1, and 2 to 6
                // stay zero. ASCIIEncoding turns characters outside ASCII into '?'.
                if (!firmwareName.Equals(""))
                {
                    StrData = new ASCIIEncoding().GetBytes(firmwareName);
                    if (StrData.Length < 7)
                    {
                        Array.Copy(StrData, 0, privateDate, startIndex, StrData.Length);
                    }
                    else
                    {
                        Array.Copy(StrData, 0, privateDate, startIndex, 7);
                    }
                    startIndex += 7;
                }
                else
                {
                    StrData = new ASCIIEncoding().GetBytes(m_cFilePackage.FileNameWithoutExtension.Trim());
                    if (StrData.Length < 7)
                    {
                        Array.Copy(StrData, 0, privateDate, startIndex, StrData.Length);
                    }
                    else
                    {
                        Array.Copy(StrData, 0, privateDate, startIndex, 7);
                    }
                    startIndex += 7;
                }
                // 文件生成时间[17]
                StrData = new ASCIIEncoding().GetBytes(m_cFilePackage.FileCreateTime.Trim());
                // The time takes bytes 7 to 23 and is truncated to 17 bytes.
                Array.Copy(StrData, 0, privateDate, startIndex, Math.Min(StrData.Length, 17));
                startIndex += 17;

                //硬件信息
                StrData = new ASCIIEncoding().GetBytes(m_cFilePackage.HardwareInfo);
                // The hardware info starts at byte 24 with a one-byte length prefix. For example,
                // "HW1" puts 3 at byte 24 and the text in bytes 25 to 27, so the software length
                // byte follows at 28.
                privateDate[startIndex] = (byte)StrData.Length;
                startIndex += 1;
                Array.Copy(StrData, 0, privateDate, startIndex, StrData.Length);
                startIndex +=  StrData.Length;

                //软件信息
                StrData = new ASCIIEncoding().GetBytes(m_cFilePackage.SoftwareInfo);
                privateDate[startIndex] = (byte)StrData.Length;
                startIndex += 1;
                Array.Copy(StrData, 0, privateDate, startIndex, StrData.Length);
                startIndex += StrData.Length;

                // Stores the file length as 8 bytes in the machine's byte order. BitConverter
                // gives low byte first on little-endian machines.
                Array.Copy(BitConverter.GetBytes((long)m_byFileData.Length), 0, privateDate, startIndex, 8);
                startIndex += 8;

                //作者
                StrData = new ASCIIEncoding().GetBytes(m_cFilePackage.Author);
                // If the fields so far push the author past byte 255, Array.Copy throws. The catch
                // then leaves bufZN empty, because nothing has been added to it yet.
                privateDate[startIndex] = (byte)StrData.Length;
                startIndex += 1;
                Array.Copy(StrData, 0, privateDate, startIndex, StrData.Length);
                startIndex += StrData.Length;

                bufZN.AddRange(privateDate);
                bufZN.AddRange(m_byFileData);
                // The check byte covers only the file bytes, not the header.
                bufZN.Add(SumCheckData(m_byFileData));

            }
            catch
            {
                Console.WriteLine("BytePackage-->exception!");
            }
            return bufZN.ToArray();
        }


        /// <summary>
        /// 和校验
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public byte SumCheckData(byte[] Data)
        {
            // Adds the bytes with byte arithmetic, so the sum wraps modulo 256. For example, 0xF0
            // + 0x20 gives 0x10.
            byte byResult = 0;

            for (int i = 0; i < Data.Length; i++)
            {
                byResult += Data[i];
            }
            // On a little-endian machine, element 0 of the Int16 bytes is byResult itself.
            return (BitConverter.GetBytes((short)(byResult)))[0];
        }
    }
}
