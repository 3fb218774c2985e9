/*
 * Decodes PROFIBUS frames for display: it loads a saved .MRD record file into two grids, splits an
 * SD2 frame into addresses, SAPs, function code and data, turns the data units of several services
 * into text, and checks frame checksums. parseSD2 calls decode_AddressInfo first, because the
 * extension-byte count it returns sets both where the data starts and how long it is; decode_FC
 * and the data copy follow, and decode_MsgType runs last. Each parse… method appends lines to a
 * caller-owned string passed by ref and reads fixed byte positions of aucData. openRecordFile
 * reuses one CFRAME_PARSE_NODE for every record line and hands it to displayFrameInListviewTable
 * and filterViewSingleFrame.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace ProfibusViewer
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// 打开监控记录文件
        /// </summary>
        private void openRecordFile()
        {
            //构造当前路径下的目录
            string strCurPath = Directory.GetCurrentDirectory();
            // The Data folder is looked for under the current working directory, which is not
            // necessarily the executable's folder. The chosen file's first line holds the frame
            // count, and each following line holds one frame as space-separated tokens. Every
            // frame is shown in dataGridView2, and also in dataGridView3 when
            // filterViewSingleFrame returns false.
            string strDataPath = strCurPath + "\\Data";
            if (Directory.Exists(strDataPath) == false) // 目录不存在则退出
            {
                MessageBox.Show("记录文件不存在！", "警告！");
                return;
            }

            //界面显示
            OpenFileDialog openFileDialog1 = new OpenFileDialog();      //新建一个文件打开对话框 
            openFileDialog1.InitialDirectory = strDataPath;             // 设置默认打开路径
            openFileDialog1.Filter = "记录文件(*.MRD)|*.MRD|所有文件(*.*)|*.*";//打开类型过滤
            openFileDialog1.RestoreDirectory = true;                    //保存对话框是否记忆上次打开的目录 
            openFileDialog1.FilterIndex = 1;                            //设置默认文件过滤器
            string strFileName = "";

            // Cancelling the dialog returns without touching either grid or the status labels.
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                strFileName = openFileDialog1.FileName;     //取得文件路径
                string ExtendName = "";
                ExtendName = Path.GetExtension(strFileName);
                if (strFileName != "")
                {
                    // Only the exact extensions .mrd and .MRD are read. A file picked through the
                    // 所有文件 filter with another extension, or a mixed-case one such as .Mrd, is
                    // passed over without any message.
                    if (ExtendName == ".mrd" || ExtendName == ".MRD")
                    using (StreamReader sr = new StreamReader(strFileName))
                    {
                        string strLine = "";
                        int iFrameNums = 0;
                        // An empty file leaves iFrameNums at 0 and returns below. A header that is
                        // not an integer makes int.Parse throw FormatException, which this method
                        // does not catch.
                        strLine = sr.ReadLine();
                        if (strLine != null)
                        {
                            iFrameNums = int.Parse(strLine);
                        }
                        // A count of 0 ends reading before any row is added and before either
                        // status label changes.
                        if (iFrameNums == 0)
                        {
                            sr.Close();
                            return;
                        }

                        //按行读取，读取报文实例，存入表格
                        int iIndex = 0, i;
                        // One node is filled again for every line. Each field keeps its last value
                        // unless the current line overwrites it, and aucData is only assigned on
                        // lines whose data length is above zero.
                        CFRAME_PARSE_NODE cFrameParseNode = new CFRAME_PARSE_NODE();
                        // Exactly iFrameNums lines are attempted. If the file ends early, ReadLine
                        // returns null and the remaining iterations add nothing.
                        for (i = 0; i < iFrameNums; i++)
                        {
                            strLine = sr.ReadLine();   // 按行读取
                            if (strLine != null)
                            {
                                // Token positions are: 0 index, 1 frame type, 2 address pair, 3
                                // service, 4 message type, 5 Req/Rsp, 6 SAP pair, 7 data length,
                                // then the data tokens, the frame length and the frame tokens.
                                // Splitting on single spaces means a doubled space yields an empty
                                // token and shifts every later position.
                                string[] strLineArray1 = strLine.Split(' ');
                                iIndex = int.Parse(strLineArray1[0]);
                                cFrameParseNode.strFrame = strLineArray1[1];

                                if (strLineArray1[2] == "no_Address")
                                {
                                    cFrameParseNode.ucS_Address = 0;
                                    cFrameParseNode.ucD_Address = 0;
                                }
                                else
                                {
                                    // The one address token fills both the source and destination
                                    // address fields through ref. The SAP token below goes through
                                    // the same helper.
                                    getAddressAndSAPInfoFromString(strLineArray1[2], ref cFrameParseNode.ucS_Address, ref cFrameParseNode.ucD_Address);
                                }

                                if (strLineArray1[3] == "no_Service")
                                {
                                    cFrameParseNode.strService = "";
                                }
                                else
                                {
                                    cFrameParseNode.strService = strLineArray1[3];
                                }

                                if (strLineArray1[4] == "no_MsgType")
                                {
                                    cFrameParseNode.strMsgType = "";
                                }
                                else
                                {
                                    cFrameParseNode.strMsgType = strLineArray1[4];
                                }

                                if (strLineArray1[5] == "no_Req/Rsp")
                                {
                                    cFrameParseNode.strReqRsp = "";
                                }
                                else
                                {
                                    cFrameParseNode.strReqRsp = strLineArray1[5];
                                }

                                if (strLineArray1[6] == "no_SAPs")
                                {
                                    cFrameParseNode.ucSSAP = 0;
                                    cFrameParseNode.ucDSAP = 0;
                                }
                                else
                                {
                                    getAddressAndSAPInfoFromString(strLineArray1[6], ref cFrameParseNode.ucSSAP, ref cFrameParseNode.ucDSAP);
                                }
                                // byte.Parse limits the length to 0–255, and a larger or
                                // non-numeric token throws. This length decides where the
                                // frame-length token is found.
                                cFrameParseNode.ucDataLen = byte.Parse(strLineArray1[7]);
                                if (cFrameParseNode.ucDataLen > 0)
                                {
                                    //如果报文有字节，就读取数据单元的字节数组，并读取整帧字节数组
                                    string strData = "";
                                    // Worked example: ucDataLen = 3 joins tokens 8–10 without
                                    // separators. The frame length then comes from token 11 and
                                    // the frame bytes from token 12 onward.
                                    for (int j = 0; j < cFrameParseNode.ucDataLen; j++)
                                    {
                                        strData += strLineArray1[8 + j];
                                    }
                                    cFrameParseNode.aucData = new byte[cFrameParseNode.ucDataLen];
                                    convertStringToByteArray(ref cFrameParseNode.aucData, cFrameParseNode.ucDataLen, strData);
                                    cFrameParseNode.ucFrameLen = byte.Parse(strLineArray1[8 + cFrameParseNode.ucDataLen]);
                                    string strData2 = "";
                                    for (int j = 0; j < cFrameParseNode.ucFrameLen; j++)
                                    {
                                        strData2 += strLineArray1[8 + cFrameParseNode.ucDataLen + 1 + j];
                                    }
                                    cFrameParseNode.aucFrameData = new byte[cFrameParseNode.ucFrameLen];
                                    convertStringToByteArray(ref cFrameParseNode.aucFrameData, cFrameParseNode.ucFrameLen, strData2);
                                }
                                else
                                {
                                    // With no data the frame length is read from token 9 and the
                                    // frame bytes from token 10, so token 8 is passed over unread.
                                    cFrameParseNode.ucFrameLen = byte.Parse(strLineArray1[9]);
                                    string strData3 = "";
                                    for (int j = 0; j < cFrameParseNode.ucFrameLen; j++)
                                    {
                                        strData3 += strLineArray1[10 + j];
                                    }
                                    cFrameParseNode.aucFrameData = new byte[cFrameParseNode.ucFrameLen];
                                    convertStringToByteArray(ref cFrameParseNode.aucFrameData, cFrameParseNode.ucFrameLen, strData3);
                                }

                                //显示入列表2
                                displayFrameInListviewTable(dataGridView2, cFrameParseNode, iIndex);
                                //查看报文节点筛选是否符合
                                if (filterViewSingleFrame(cFrameParseNode) == false)
                                {
                                    //显示入列表3
                                    displayFrameInListviewTable(dataGridView3, cFrameParseNode, iIndex);
                                }
                            }
                        }
                        // This label shows the count from the header line, not how many lines were
                        // actually parsed.
                        toolStripStatusLabel8.Text = string.Format("{0}", iFrameNums);
                        // iIndex holds the index token of the last parsed line, or 0 if none was
                        // parsed. Usage is that index as a share of iMaxFrameNums with integer
                        // division, so 500 of 2000 gives 25%.
                        int iProg = (iIndex * 100) / iMaxFrameNums;
                        toolStripStatusLabel6.Text = string.Format("缓冲区使用率: {0:D}%", iProg);
                        sr.Close();
                    }
                }
            }
        }




        /// <summary>
        /// 解析SD2(标准SD2)报文
        /// </summary>
        /// <param name="aucFrame">SD2数组</param>
        /// <param name="ucFrameLen">SD2报文长度</param>
        /// <param name="cFrameParseNode">解析后存储的报文节点数据</param>
        public void parseSD2(byte[] aucFrame, byte ucFrameLen, ref CFRAME_PARSE_NODE cFrameParseNode)
        {
            // decode_AddressInfo sets this to the number of address-extension bytes, 0 to 4, that
            // lie between FC and the data.
            byte ucAddrInfoLen = 0;
            cFrameParseNode.strFrame = "SD2";
            //解析地址字段
            decode_AddressInfo(aucFrame, ucFrameLen, ref cFrameParseNode, ref ucAddrInfoLen);
            //解析控制字段
            cFrameParseNode.ucFC = aucFrame[6];
            // FC sits at index 6, right after DA at 4 and SA at 5. decode_FC derives strReqRsp and
            // strService from it.
            decode_FC(ref cFrameParseNode);
            //串入数据单元
            cFrameParseNode.ucDataLen = (byte)(aucFrame[1] - 3 - ucAddrInfoLen);
            // LE counts DA, SA, FC, the extension bytes and the data, so the data length is LE - 3
            // - ucAddrInfoLen; LE = 11 with two extension bytes gives 6. A smaller LE wraps in the
            // byte cast (LE = 2 gives 255). Anything over MAX_USER_DATA_LEN returns here, before
            // aucData and the message type are set.
            if (cFrameParseNode.ucDataLen > MAX_USER_DATA_LEN)
            {
                return;
            }
            // A data length of 0 leaves aucData as it was before the call.
            if (cFrameParseNode.ucDataLen > 0)
            {
                cFrameParseNode.aucData = new byte[cFrameParseNode.ucDataLen];
                for (int i = 0; i < cFrameParseNode.ucDataLen; i++)
                {
                    // Data starts right after FC and the extension bytes. With two extension bytes
                    // the first data byte is aucFrame[9] (6 + 2 + 1).
                    cFrameParseNode.aucData[i] = aucFrame[6 + ucAddrInfoLen + 1 + i];
                }
            }
            //解析报文类型
            decode_MsgType(ref cFrameParseNode);
        }


        /// <summary>
        /// 解析SD2数据交换的调用应答数据内容
        /// </summary>
        /// <param name="strInfoPanel">调用或应答字符串</param>
        /// <param name="ucDataLen">数据单元长度</param>
        /// <param name="aucData">数据单元内容</param>
        public void parseData_Exch(ref string strInfoPanel, byte ucDataLen, byte[] aucData)
        {
            // One line per data byte, numbered from 1. An SD1 Data_Exch has no data and adds
            // nothing.
            for (int i = 0; i < ucDataLen; i++)
            {
                // aucData must hold at least ucDataLen bytes. Each byte is printed as two-digit
                // hex, so a value of 10 appears as 0x0A.
                strInfoPanel += string.Format("字节 {0}: 0x{1:X2}\r\n", i + 1, aucData[i]);
            }
        }

        /// <summary>
        /// 解析SD2 Glb_Ctrl_req服务的数据单元内容
        /// </summary>
        /// <param name="strInfoPanel">调用或应答字符串</param>
        /// <param name="ucDataLen">数据单元长度</param>
        /// <param name="aucData">数据单元内容</param>
        public void parseGlb_Ctrl_req(ref string strInfoPanel, byte ucDataLen, byte[] aucData)
        {
            // aucData[0] and aucData[1] are read without consulting ucDataLen, so two data bytes
            // are expected. Byte 1 is shown as five flags from bits 1–5, and bits 0, 6 and 7 are
            // not displayed. Example: 0x22 prints ClearMode=1 and Sync=1, with the other three
            // flags at 0.
            byte ucVal = aucData[0];
            strInfoPanel += string.Format("字节 1:\r\n");
         	if((ucVal & 2) ==2)
            {
                 strInfoPanel += string.Format("  ClearMode=1");
            }
            else
            {
				strInfoPanel += string.Format("  ClearMode=0");
            }
            strInfoPanel += "\r\n";
			if((ucVal & 4) == 4)
            {
                 strInfoPanel += string.Format("  UnFreeze=1");
            }
            else
            {
				strInfoPanel += string.Format("  UnFreeze=0");
            }
            strInfoPanel += "\r\n";
			if((ucVal & 8) == 8)
            {
                 strInfoPanel += string.Format("  Freeze=1");
            }
            else
            {
				strInfoPanel += string.Format("  Freeze=0");
            }
            strInfoPanel += "\r\n";
			if((ucVal & 0x10) ==0x10)
            {
                 strInfoPanel += string.Format("  UnSync=1");
            }
            else
            {
				strInfoPanel += string.Format("  UnSync=0");
            }
            strInfoPanel += "\r\n";
			if((ucVal & 0x20) ==0x20)
            {
                 strInfoPanel += string.Format("  Sync=1");
            }
            else
            {
				strInfoPanel += string.Format("  Sync=0");
            }
            strInfoPanel += "\r\n";

            strInfoPanel += "\r\n";
            strInfoPanel += string.Format("字节 2:\r\n");
            // GroupID is printed in hex without padding, so 0x05 shows as 0x5.
            strInfoPanel += string.Format("  GroupID = 0x{0:X}",aucData[1]);
        }

        /// <summary>
        /// 解析 SD2 MSAC2_Initiate请求
        /// </summary>
        private void parseDPV1_Initiate_req(ref string strInfoPanel, byte ucDataLen, byte[] aucDataB)
        {
            // At least 20 data bytes are expected and none are checked against ucDataLen. Bytes
            // 0–3 are not displayed, and every 16-bit field is taken high byte first.
            strInfoPanel += "\r\nPROFIBUS DP-V1 C2 Message:\r\n";
            strInfoPanel += " MSAC2_Initiate_Req\r\n\r\n";
            // Example: bytes 4 and 5 holding 0x01 and 0xF4 give 1 * 256 + 244 = 500 msec.
            ushort usVal = (ushort)(aucDataB[4] * 256 + aucDataB[5]);
            strInfoPanel += string.Format(" Send_Timeout={0:d} msec\r\n", usVal);
            //----------用户自定义部分(参考IEC61158)----------
            ushort usValCode0 = (ushort)(aucDataB[6] * 256 + aucDataB[7]);
            // Bytes 6–7, 8–9 and 10–11 are shown as three four-digit hex words, each high byte
            // first.
            strInfoPanel += string.Format(" Features_Supported=0x{0:X4}\r\n", usValCode0);
            ushort usValCode1 = (ushort)(aucDataB[8] * 256 + aucDataB[9]);
            strInfoPanel += string.Format(" Profile_Features_Supported=0x{0:X4}\r\n", usValCode1);
            ushort usValCode2 = (ushort)(aucDataB[10] * 256 + aucDataB[11]);
            strInfoPanel += string.Format(" Profile_Ident_Number=0x{0:X4}\r\n", usValCode2);
            //-----------------------------------------------------------
            strInfoPanel += "\r\n Add_Addr_Param\r\n";
            // Bytes 12–15 are two type/length pairs and bytes 16–19 are the API and SCL values of
            // the source and destination, all printed in decimal.
            strInfoPanel += string.Format("  S-Type={0:d},  S-Len={1:d}\r\n", aucDataB[12], aucDataB[13]);
            strInfoPanel += string.Format("  D-Type={0:d},  D-Len={1:d}\r\n", aucDataB[14], aucDataB[15]);
            strInfoPanel += string.Format("  S_Addr:\r\n");
            strInfoPanel += string.Format("    API={0:d},  SCL={1:d}\r\n", aucDataB[16], aucDataB[17]);
            strInfoPanel += string.Format("  D_Addr:\r\n");
            strInfoPanel += string.Format("    API={0:d},  SCL={1:d}\r\n", aucDataB[18], aucDataB[19]);
        }


        /// <summary>
        /// 解析SD2 Set_Slave_Addr服务的数据单元内容
        /// </summary>
        /// <param name="strInfoPanel">调用或应答字符串</param>
        /// <param name="ucDataLen">数据单元长度</param>
        /// <param name="aucData">数据单元内容</param>
        public void parseSet_SlaveAddr_req(ref string strInfoPanel, byte ucDataLen, byte[] aucData)
        {
            // Four data bytes are expected: the new address in decimal, two ident bytes in
            // unpadded hex, and one flag byte.
            strInfoPanel += string.Format("字节 1:\r\n");
            strInfoPanel += string.Format("  新地址:{0:d}\r\n", aucData[0]);
            strInfoPanel += "\r\n";
            strInfoPanel += "\r\n";
            strInfoPanel += string.Format("字节 2/3:\r\n");
            strInfoPanel += string.Format("  制造商ID:0x{0:X} 0x{1:X}\r\n", aucData[1], aucData[2]);
            strInfoPanel += "\r\n";
            strInfoPanel += "\r\n";
            byte ucVal = aucData[3];
            strInfoPanel += string.Format("字节 4:\r\n");
            // Only 0 and 1 produce text. Any other value leaves the 字节 4 heading with nothing
            // under it.
            if (ucVal == 0)
            {
                strInfoPanel += "  Further Change allowed!";
            }
            else if (ucVal == 1)
            {
                strInfoPanel += "  Further Change unallowed!";
            }
        }


        /// <summary>
        /// 解析SD2 Get_Diag服务的数据单元内容
        /// </summary>
        /// <param name="strInfoPanel">调用或应答字符串</param>
        /// <param name="ucDataLen">数据单元长度</param>
        /// <param name="aucData">数据单元内容</param>
        public void parseGet_Diag_rsp(ref string strInfoPanel, byte ucDataLen, byte[] aucData)
        {
            // A length under 6 or above MAX_USER_DATA_LEN appends only the error text. Bytes
            // beyond the sixth are never displayed, even when present.
            if ((ucDataLen < 6) || (ucDataLen > MAX_USER_DATA_LEN))
            {
                strInfoPanel += "Data Len Error!";
                return;
            }
            // Byte 1 shows all eight bits, bit 0 first, one flag per line.
            byte ucVal = aucData[0];
            strInfoPanel += string.Format("字节 1: \r\n");
            if ((ucVal & 1) == 1)
            {
                strInfoPanel += string.Format("  ST_Non_Exist(M)=1");
            }
            else
            {
                strInfoPanel += string.Format("  ST_Non_Exist(M)=0");
            }
            strInfoPanel += "\r\n";
            if ((ucVal & 2) == 2)
            {
                strInfoPanel += string.Format("  ST_Not_Ready=1");
            }
            else
            {
                strInfoPanel += string.Format("  ST_Not_Ready=0");
            }
            strInfoPanel += "\r\n";
            if ((ucVal & 4) == 4)
            {
                strInfoPanel += string.Format("  Cfg_Fault=1");
            }
            else
            {
                strInfoPanel += string.Format("  Cfg_Fault=0");
            }
            strInfoPanel += "\r\n";
            if ((ucVal & 8) == 8)
            {
                strInfoPanel += string.Format("  Ext_Diag=1");
            }
            else
            {
                strInfoPanel += string.Format("  Ext_Diag=0");
            }
            strInfoPanel += "\r\n";
            if ((ucVal & 0x10) == 0x10)
            {
                strInfoPanel += string.Format("  Func Not_Supported=1");
            }
            else
            {
                strInfoPanel += string.Format("  Func Not_Supported=0");
            }
            strInfoPanel += "\r\n";
            if ((ucVal & 0x20) == 0x20)
            {
                strInfoPanel += string.Format("  Invalid_Slave_Rsp(M)=1");
            }
            else
            {
                strInfoPanel += string.Format("  Invalid_Slave_Rsp(M)=0");
            }
            strInfoPanel += "\r\n";
            if ((ucVal & 0x40) == 0x40)
            {
                strInfoPanel += string.Format("  Prm_Fault=1");
            }
            else
            {
                strInfoPanel += string.Format("  Prm_Fault=0");
            }
            strInfoPanel += "\r\n";
            if ((ucVal & 0x80) == 0x80)
            {
                strInfoPanel += string.Format("  Master_Lock(M)=1");
            }
            else
            {
                strInfoPanel += string.Format("  Master_Lock(M)=0");
            }
            strInfoPanel += "\r\n";
            strInfoPanel += "\r\n";
            // Byte 2 shows six flags; bits 2 and 6 (0x04 and 0x40) are not displayed.
            ucVal = aucData[1];
            strInfoPanel += string.Format("字节 2:\r\n");
            if ((ucVal & 1) == 1)
            {
                strInfoPanel += string.Format("  Prm_Req=1");
            }
            else
            {
                strInfoPanel += string.Format("  Prm_Req=0");
            }
            strInfoPanel += "\r\n";
            if ((ucVal & 2) == 2)
            {
                strInfoPanel += string.Format("  Stat_Diag=1");
            }
            else
            {
                strInfoPanel += string.Format("  Stat_Diag=0");
            }
            strInfoPanel += "\r\n";
            if ((ucVal & 8) == 8)
            {
                strInfoPanel += string.Format("  WD_IS_On=1");
            }
            else
            {
                strInfoPanel += string.Format("  WD_IS_On=0");
            }
            strInfoPanel += "\r\n";
            if ((ucVal & 0x10) == 0x10)
            {
                strInfoPanel += string.Format("  Freeze_IS_On=1");
            }
            else
            {
                strInfoPanel += string.Format("  Freeze_IS_On=0");
            }
            strInfoPanel += "\r\n";
            if ((ucVal & 0x20) == 0x20)
            {
                strInfoPanel += string.Format("  Sync_IS_On=1");
            }
            else
            {
                strInfoPanel += string.Format("  Sync_IS_On=0");
            }
            strInfoPanel += "\r\n";
            if ((ucVal & 0x80) == 0x80)
            {
                strInfoPanel += string.Format("  Deactivated(M)=1");
            }
            else
            {
                strInfoPanel += string.Format("  Deactivated(M)=0");
            }
            strInfoPanel += "\r\n";
            strInfoPanel += "\r\n";
            // Byte 3 shows only its top bit. The lower seven bits are not decoded.
            ucVal = aucData[2];
            strInfoPanel += string.Format("字节 3:\r\n");
            if ((ucVal & 0x80) == 0x80)
            {
                strInfoPanel += string.Format("  Ext_Diag_Overflow=1");
            }
            else
            {
                strInfoPanel += string.Format("  Ext_Diag_Overflow=0");
            }
            strInfoPanel += "\r\n";
            strInfoPanel += "\r\n";
            strInfoPanel += string.Format("字节 4:\r\n");
            strInfoPanel += string.Format("  主站地址:{0:d}\r\n", aucData[3]);
            strInfoPanel += "\r\n";
            strInfoPanel += string.Format("字节 5/6:\r\n");
            // Unlike the other decoders, these ident bytes print as two-digit hex without a 0x
            // prefix.
            strInfoPanel += string.Format("  制造商ID:{0:X2} {1:X2}\r\n", aucData[4], aucData[5]);
            strInfoPanel += "\r\n";
        }

        /// <summary>
        /// 解析SD2 Chk_Cfg服务的数据单元内容
        /// </summary>
        /// <param name="strInfoPanel">调用或应答字符串</param>
        /// <param name="ucDataLen">数据单元长度</param>
        /// <param name="aucData">数据单元内容</param>
        public void parseChk_Cfg_req(ref string strInfoPanel, byte ucDataLen, byte[] aucData)
        {
            // All decoding is done by parseCfg_Data. That method takes the array before the
            // length, the reverse of this method's parameter order.
            parseCfg_Data(ref strInfoPanel, aucData, ucDataLen);   

        }


        /// <summary>
        /// 解析SD2 Set_Prm服务的数据单元内容
        /// </summary>
        /// <param name="strInfoPanel">调用或应答字符串</param>
        /// <param name="ucDataLen">数据单元长度</param>
        /// <param name="aucData">数据单元内容</param>
        public void parseSet_Prm_req(ref string strInfoPanel, byte ucDataLen, byte[] aucData)
        {
            // Fewer than 7 bytes append only the error text. Seven bytes give the standard part,
            // and the DPV1 part is added only when the length is exactly 10.
            if (ucDataLen < 7)
            {
                strInfoPanel += "Data Len Error!";
                return;
            }
            byte ucVal = aucData[0];
            strInfoPanel += string.Format("字节 1: \r\n");
            // Bits 3, 4 and 5 each become one on/off line. Bits 0–2 are not displayed.
            if((ucVal & 0x8) == 0x8)
            {
                 strInfoPanel += string.Format("  Watchdog is on\r\n");
            }
            else
            {
				 strInfoPanel += string.Format("  Watchdog is off\r\n");
            }

            if((ucVal & 0x10) ==0x10)
            {
                 strInfoPanel += string.Format("  Freeze Requested\r\n");
            }
            else
            {
				 strInfoPanel += string.Format("  Freeze not Requested\r\n");
            }

            if((ucVal & 0x20) ==0x20)
            {
                 strInfoPanel += string.Format("  Sync requested\r\n");
            }
            else
            {
				strInfoPanel += string.Format("  Sync not requested\r\n");
            }

            // Bits 6–7 form one two-bit field under mask 0xC0: 10 means locked, 11 unlocked for
            // other masters, 01 will be unlocked, and 00 the minTSDR-only case. Example: 0x88
            // prints Watchdog is on, Freeze not Requested, Sync not requested, then DP-slave is
            // locked.
            if((ucVal & 0xC0) == 0x80)
            {
                 strInfoPanel += string.Format("  DP-slave is locked\r\n");
            }
            else if((ucVal & 0xC0)==0xC0)
            {
                 strInfoPanel += string.Format("  DP-slave is unlocked for other Masters\r\n");
            }
            else if((ucVal & 0xC0)==0x40)
            {
                 strInfoPanel += string.Format("  DP-slave will be unlocked for other Masters\r\n");
            }
            else 
            {
                strInfoPanel += string.Format("  minTSDR can be changed. All other parameters remain unchanged\r\n");
            }

            strInfoPanel += "\r\n";
            strInfoPanel += string.Format("字节 2:\r\n");
            strInfoPanel += string.Format("  WD1: 0x{0:X2}\r\n", aucData[1]);
            strInfoPanel += "\r\n";
            strInfoPanel += string.Format("字节 3:\r\n");
            strInfoPanel += string.Format("  WD2: 0x{0:X2}\r\n", aucData[2]);
            strInfoPanel += "\r\n";
            strInfoPanel += string.Format("字节 4:\r\n");
            strInfoPanel += string.Format("  minTSDR: 0x{0:X2}\r\n", aucData[3]);
            strInfoPanel += "\r\n";
            strInfoPanel += string.Format("字节 5/6:\r\n");
            strInfoPanel += string.Format("  制造商ID: 0x{0:X2} 0x{1:X2}\r\n", aucData[4], aucData[5]);
            strInfoPanel += "\r\n";
            strInfoPanel += string.Format("字节 7:\r\n");
            strInfoPanel += string.Format("Group_ID = 0x{0:X2}\r\n",aucData[6]);
            strInfoPanel += "\r\n";
            // Any other length, including one greater than 10, skips the three DPV1 status bytes
            // entirely.
            if (ucDataLen == 10)
            {
                strInfoPanel += string.Format("- DPV1部分 -\r\n");
                // DPV1_Status_1: bit 2 picks a 1 ms or 10 ms watchdog base, and bits 5–7 are
                // flags. Bits 0, 1, 3 and 4 are not shown.
                ucVal = aucData[7];
                strInfoPanel += string.Format("DPV1_Status_1:\r\n");
                if ((ucVal & 0x4) == 0x4)
                {
                    strInfoPanel += string.Format("  WD Time Base=1ms\r\n");
                }
                else
                {
                    strInfoPanel += string.Format("  WD Time Base=10ms\r\n");
                }
                if ((ucVal & 0x20) == 0x20)
                {
                    strInfoPanel += string.Format("  Publisher_Enable=1\r\n");
                }
                else
                {
                    strInfoPanel += string.Format("  Publisher_Enable=0\r\n");
                }
                if ((ucVal & 0x40) == 0x40)
                {
                    strInfoPanel += string.Format("  Fail_Safe=1\r\n");
                }
                else
                {
                    strInfoPanel += string.Format("  Fail_Safe=0\r\n");
                }
                if ((ucVal & 0x80) == 0x80)
                {
                    strInfoPanel += string.Format("  DPV1_Enable=1\r\n");
                }
                else
                {
                    strInfoPanel += string.Format("  DPV1_Enable=0\r\n");
                }


                // DPV1_Status_2: bit 0 chooses specific or normal check, and bits 2–7 enable the
                // six alarm types. Bit 1 is not shown.
                ucVal = aucData[8];
                strInfoPanel += string.Format("DPV1_Status_2:\r\n");
                if ((ucVal & 0x1) == 0x1)
                {
                    strInfoPanel += string.Format("  specific check\r\n");
                }
                else
                {
                    strInfoPanel += string.Format("  normal check\r\n");
                }
                if ((ucVal & 0x4) == 0x4)
                {
                    strInfoPanel += string.Format("  Enable_Update_Alarm=1\r\n");
                }
                else
                {
                    strInfoPanel += string.Format("  Enable_Update_Alarm=0\r\n");
                }
                if ((ucVal & 0x8) == 0x8)
                {
                    strInfoPanel += string.Format("  Enable_Status_Alarm=1\r\n");
                }
                else
                {
                    strInfoPanel += string.Format("  Enable_Status_Alarm=0\r\n");
                }
                if ((ucVal & 0x10) == 0x10)
                {
                    strInfoPanel += string.Format("  Enable_Manu_Specific_Alarm=1\r\n");
                }
                else
                {
                    strInfoPanel += string.Format("  Enable_Manu_Specific_Alarm=0\r\n");
                }
                if ((ucVal & 0x20) == 0x20)
                {
                    strInfoPanel += string.Format("  Enable_Diag_Alarm=1\r\n");
                }
                else
                {
                    strInfoPanel += string.Format("  Enable_Diag_Alarm=0\r\n");
                }
                if ((ucVal & 0x40) == 0x40)
                {
                    strInfoPanel += string.Format("  Enable_Process_Alarm=1\r\n");
                }
                else
                {
                    strInfoPanel += string.Format("  Enable_Process_Alarm=0\r\n");
                }
                if ((ucVal & 0x80) == 0x80)
                {
                    strInfoPanel += string.Format("  Enable_Pull_Plug_Alarm=1\r\n");
                }
                else
                {
                    strInfoPanel += string.Format("  Enable_Pull_Plug_Alarm=0\r\n");
                }


                // DPV1_Status_3: bits 0–2 encode the alarm limit, and bits 3 and 4 are two flags.
                // Bits 5–7 are not shown.
                ucVal = aucData[9];
                strInfoPanel += string.Format("DPV1_Status_3:\r\n");
                //----最大报警数--- 
                switch (ucVal & 0x07)
                {
                    // The masked value is always 0–7, so one of the eight cases always matches.
                    // Example: 0x0B gives case 3, 8 alarms in total, and also Prm_Structure(V2)=1.
                    case 0:
                        strInfoPanel += string.Format("  1 alarm of each type");
                        break;
                    case 1:
                        strInfoPanel += string.Format("  2 alarms in total");
                        break;
                    case 2:
                        strInfoPanel += string.Format("  4 alarms in total");
                        break;
                    case 3:
                        strInfoPanel += string.Format("  8 alarms in total");
                        break;
                    case 4:
                        strInfoPanel += string.Format("  12 alarms in total");
                        break;
                    case 5:
                        strInfoPanel += string.Format("  16 alarms in total");
                        break;
                    case 6:
                        strInfoPanel += string.Format("  24 alarms in total");
                        break;
                    case 7:
                        strInfoPanel += string.Format("  32 alarms in total");
                        break;
                    default:
                        break;
                }
                strInfoPanel += "\r\n";

                if ((ucVal & 0x8) == 0x8)
                {
                    strInfoPanel += string.Format("  Prm_Structure(V2)=1");
                }
                else
                {
                    strInfoPanel += string.Format("  Prm_Structure(V2)=0");
                }
                if ((ucVal & 0x10) == 0x10)
                {
                    strInfoPanel += string.Format("  IsoM_Req(V2)=1");
                }
                else
                {
                    strInfoPanel += string.Format("  IsoM_Req(V2)=0");
                }
            }
        }


        /// <summary>
        /// 解析帧中的地址控制域
        /// </summary>
        public void decode_AddressInfo(byte[] aucFrame, byte ucFrameLen, ref CFRAME_PARSE_NODE cFrameParseNode, ref byte ucAddrInfoLen)
        {
            //指向进程地址，计算变量
            byte uc_D_Ext = 0;
            // Bit 7 of DA (index 4) or SA (index 5) marks an address extension. Extension bytes
            // follow FC from index 7, destination first. uc_D_Ext and uc_D_Seg record whether the
            // destination used one or two extension bytes, so that the source extension can be
            // located.
            byte uc_D_Seg = 0;
            byte ucCounter = 0;
            //地址 DA计算
            byte ucDA = aucFrame[4];
            // Without an extension, the SAP and segment fields are set to 0. A plain frame
            // therefore looks the same in the node as one naming SAP 0.
            if ((ucDA >> 7) == 0)
            {
                cFrameParseNode.ucD_Address = ucDA;
                cFrameParseNode.ucD_Seg = 0;
                cFrameParseNode.ucDSAP = 0;
            }
            else
            {
                cFrameParseNode.ucD_Address = (byte)(ucDA & 0x7F);
                uc_D_Ext = 1;
                //接着判断DSAP
                if (((aucFrame[7] & 0x40) >> 6) == 0)
                {
                    // If bit 6 of an extension byte is clear, its low 6 bits are the SAP and it
                    // takes one byte. If bit 6 is set, its low 6 bits are a segment and the SAP
                    // sits in the next byte, for two bytes in all.
                    cFrameParseNode.ucDSAP = (byte)(aucFrame[7] & 0x3F);
                    cFrameParseNode.ucD_Seg = 0;
                    ucCounter++;
                }
                else
                {
                    uc_D_Seg = 1;
                    cFrameParseNode.ucD_Seg = (byte)(aucFrame[7] & 0x3F);
                    cFrameParseNode.ucDSAP = (byte)(aucFrame[8] & 0x3F);
                    ucCounter += 2;
                }
            }
            //地址 SA计算
            byte ucSA = aucFrame[5];
            if ((ucSA >> 7) == 0)
            {
                cFrameParseNode.ucS_Address = ucSA;
                cFrameParseNode.ucS_Seg = 0;
                cFrameParseNode.ucSSAP = 0;
            }
            else
            {
                cFrameParseNode.ucS_Address = (byte)(ucSA & 0x7F);
                byte ucPos;
                // The source extension starts after the destination's: index 7 with no destination
                // extension, 8 after a one-byte one, and 9 after a two-byte one.
                if (uc_D_Ext == 0)
                {
                    ucPos = 7;
                }
                else if (uc_D_Seg == 0)
                {
                    ucPos = 8;
                }
                else
                {
                    ucPos = 9;
                }
                if (((aucFrame[ucPos] & 0x40) >> 6) == 0)
                {
                    cFrameParseNode.ucSSAP = (byte)(aucFrame[ucPos] & 0x3F);
                    cFrameParseNode.ucS_Seg = 0;
                    ucCounter++;
                }
                else
                {
                    cFrameParseNode.ucS_Seg = (byte)(aucFrame[ucPos] & 0x3F);
                    cFrameParseNode.ucSSAP = (byte)(aucFrame[ucPos + 1] & 0x3F);
                    ucCounter += 2;
                }
            }
            // This is the total of both extensions, 0 to 4. Example: DA 0x85, SA 0x82, and 0x3C
            // and 0x3E at indices 7 and 8 give destination 5 with DSAP 60, and source 2 with SSAP
            // 62 read from index 8, for a count of 2.
            ucAddrInfoLen = ucCounter;
        }


        /// <summary>
        /// 解析帧中的功能码（控制字段）
        /// </summary>
        public void decode_FC(ref CFRAME_PARSE_NODE cFrameParseNode)
        {
            // The low four bits pick the service name, and bit 6 (0x40) chooses between the
            // request and response tables. Bits 4, 5 and 7 are not examined here.
            byte ucFC_Txt = (byte)(cFrameParseNode.ucFC & 0x0F);
            // Example: FC 0x5D has bit 6 set and code 13, giving Req and SRD_HIGH. FC 0x08 has bit
            // 6 clear and gives Rsp and DL.
            if ((cFrameParseNode.ucFC & 0x40) == 0x40)
            {
                cFrameParseNode.strReqRsp = "Req";
                //是请求
                switch (ucFC_Txt)
                {
                    case 0:
                        cFrameParseNode.strService = "TIME_EVENT";
                        break;
                    case 3:
                        cFrameParseNode.strService = "SDA_LOW";
                        break;
                    case 4:
                        cFrameParseNode.strService = "SDN_LOW";
                        break;
                    case 5:
                        cFrameParseNode.strService = "SDA_HIGH";
                        break;
                    case 6:
                        cFrameParseNode.strService = "SDN_HIGH";
                        break;
                    case 7:
                        cFrameParseNode.strService = "REQ_DIAG";
                        break;
                    case 9:
                        cFrameParseNode.strService = "FDL_Status";
                        break;
                    case 12:  // 1100
                        cFrameParseNode.strService = "SRD_LOW";
                        break;
                    case 13:  // 1101
                        cFrameParseNode.strService = "SRD_HIGH";
                        break;
                    case 14:
                        cFrameParseNode.strService = "IDENT";
                        break;
                    default:
                        // A code with no case, such as 1 or 15 in a request, becomes Unknown_Req.
                        // The response table's default sets Unknown_Rsp in the same way.
                        cFrameParseNode.strService = "Unknown_Req";
                        break;
                }
            }
            else if ((cFrameParseNode.ucFC & 0x40) == 0)
            {
                //是应答
                cFrameParseNode.strReqRsp = "Rsp";
                switch (ucFC_Txt)
                {
                    case 0:
                        cFrameParseNode.strService = "Passive";
                        break;
                    case 1:
                        cFrameParseNode.strService = "UE";
                        break;
                    case 2:
                        cFrameParseNode.strService = "RR";
                        break;
                    case 3:
                        cFrameParseNode.strService = "RS";
                        break;
                    case 8:
                        cFrameParseNode.strService = "DL";
                        break;
                    case 9:
                        cFrameParseNode.strService = "NR";
                        break;
                    case 10:
                        cFrameParseNode.strService = "DH";
                        break;
                    case 12:  // 1100
                        cFrameParseNode.strService = "RDL";
                        break;
                    case 13:  // 1101
                        cFrameParseNode.strService = "RDH";
                        break;
                    default:
                        cFrameParseNode.strService = "Unknown_Rsp";
                        break;
                }
            }
        }


        /// <summary>
        /// 计算帧的校验和，为是否真正Profibus协议帧判断
        /// </summary>
        public bool checkFrameFCS(byte[] aucFrame, byte ucFrameLen)
        {
            // The stored checksum is taken from the second-to-last byte, at ucFrameLen - 2. It is
            // compared with a byte sum that wraps modulo 256 in the default unchecked context, and
            // the range summed depends on the start byte.
            bool bRes = true;
            byte ucFCS = aucFrame[ucFrameLen - 2];
            byte ucSum = 0;
            // A start byte other than SD1, SD2 or SD3 returns false before any checksum
            // comparison.
            switch (aucFrame[0])
            {
                case SD1:
                    ////sd1帧校验函数
                    for (int i = 0; i < 3; i++)
                    {
                        // SD1 sums the three bytes after the start byte. For example, 0x02, 0x01
                        // and 0x49 add up to 0x4C.
                        ucSum += aucFrame[1 + i];

                    }
                    break;
                case SD2:
                    //sd2帧校验函数
                    for (int i = 0; i < aucFrame[1]; i++)
                    {
                        // SD2 sums LE bytes from index 4, so the LE value itself sets how many
                        // bytes from DA onward are covered.
                        ucSum += aucFrame[4 + i];
                    }
                    break;
                case SD3:
                    //sd3帧校验函数
                    for (int i = 0; i < 11; i++)
                    {
                        // SD3 sums a fixed 11 bytes starting at index 1, whatever ucFrameLen says.
                        ucSum += aucFrame[1 + i];
                    }
                    break;
                default:
                    return false;
            }
            if (ucFCS == ucSum)
            {
                bRes = true;
            }
            else
            {
                bRes = false;
            }
            return bRes;
        }



        /// <summary>
        /// 通过帧起始位置计算帧的校验和，为是否真正Profibus协议帧判断
        /// </summary>
        public bool checkFrameFCSByIndex(byte[] aucFrame,int iIndex, byte ucFrameLen)
        {
            // This is the same check as checkFrameFCS for a frame that starts at iIndex inside a
            // larger buffer; every position is offset by iIndex. Example: iIndex 10 and ucFrameLen
            // 6 take the checksum from index 14 and, for SD1, sum indices 11–13.
            bool bRes = true;
            byte ucFCS = aucFrame[iIndex+ucFrameLen - 2];
            byte ucSum = 0;
            switch (aucFrame[iIndex])
            {
                case SD1:
                    ////sd1帧校验函数
                    for (int i = 0; i < 3; i++)
                    {
                        ucSum += aucFrame[iIndex + 1 + i];
                    }
                    break;
                case SD2:
                    //sd2帧校验函数
                    for (int i = 0; i < aucFrame[iIndex + 1]; i++)
                    {
                        // For SD2 the LE count is read at iIndex + 1 and the sum starts at iIndex
                        // + 4. The buffer must therefore reach iIndex + 4 + LE.
                        ucSum += aucFrame[iIndex + 4 + i];
                    }
                    break;
                case SD3:
                    //sd3帧校验函数
                    for (int i = 0; i < 11; i++)
                    {
                        ucSum += aucFrame[iIndex + 1 + i];
                    }
                    break;
                default:
                    return false;
            }
            if (ucFCS == ucSum)
            {
                bRes = true;
            }
            else
            {
                bRes = false;
            }
            return bRes;
        }
    }
}
