/*
 * Event handlers and helpers for the main form of a bus-frame viewer. Captured frames are held as
 * rows of dataGridView2. They are re-parsed cell by cell into CFRAME_PARSE_NODE objects, passed
 * through the view filter and copied into dataGridView3. Clicking a row in either grid turns it
 * into a text description in textBox2 through buildInfoPanel. Two filter objects are kept:
 * cViewFilterRlt, which is edited in a dialog and compared and copied field by field before the
 * view is rebuilt, and cRecordFilterRlt, which its own dialog sets directly. A timer ages each
 * online entry of asDevicetList and repaints the ten-column station map dataGridView1 when
 * bNetworkChanged is set; other handlers choose the device and its frame limit, set the baud rate
 * and write the rows to an .MRD text file.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.IO.Ports;


namespace ProfibusViewer
{
    public partial class Form1 : Form
    {
        /*刷新表格显示*/
        private void displayFrameInListviewWithviewFilterRefresh()
        {
            string strSelectedIndice;//选中行ID
            int iIndex;//解码数组下标

            // The view is rebuilt from scratch on each call, so dataGridView3 holds only the rows
            // of dataGridView2 that pass the current view filter and never keeps rows left over
            // from an earlier filter.
            dataGridView3.Rows.Clear();//先清空表格内容

            // Columns read here are: 0 ID, 1 frame type, 2 address text, 3 service, 4 message
            // type, 5 Req/Rsp, 6 SAPs text, 7 user-data length, 8 user data as space-separated
            // bytes, 9 frame length, 10 whole frame as space-separated bytes. saveRecordFile
            // writes the same columns in the same order.
            for (int j = 0; j < dataGridView2.Rows.Count; j++)
            {
                // A new node is created for each row, so any address or SAP field that is skipped
                // below keeps the type's initial value rather than the previous row's value.
                CFRAME_PARSE_NODE FrameParseNode = new CFRAME_PARSE_NODE();
                //设置当前选中行下标
                strSelectedIndice = dataGridView2.Rows[j].Cells[0].Value.ToString();
                // The ID parsed from column 0 goes to displayFrameInListviewTable together with
                // the node, so the filtered row carries the ID it had in dataGridView2 instead of
                // its position in dataGridView3.
                iIndex = int.Parse(strSelectedIndice);
                FrameParseNode.strFrame = dataGridView2.Rows[j].Cells[1].Value.ToString();
                string strAddressInfo;//地址字符串
                // An empty address cell leaves ucS_Address and ucD_Address as they were created.
                // Otherwise getAddressAndSAPInfoFromString fills both of them through the ref
                // parameters.
                if (dataGridView2.Rows[j].Cells[2].Value.ToString() != "")
                {
                    strAddressInfo = dataGridView2.Rows[j].Cells[2].Value.ToString();
                    getAddressAndSAPInfoFromString(strAddressInfo, ref FrameParseNode.ucS_Address, ref FrameParseNode.ucD_Address);
                }
                FrameParseNode.strService = dataGridView2.Rows[j].Cells[3].Value.ToString();
                FrameParseNode.strMsgType = dataGridView2.Rows[j].Cells[4].Value.ToString();
                FrameParseNode.strReqRsp = dataGridView2.Rows[j].Cells[5].Value.ToString();
                string strSAPsInfo;//SAPs字符串
                // SAP text is handled in the same way: an empty cell leaves ucSSAP and ucDSAP
                // untouched, and a non-empty one fills both through ref.
                if (dataGridView2.Rows[j].Cells[6].Value.ToString() != "")
                {
                    strSAPsInfo = dataGridView2.Rows[j].Cells[6].Value.ToString();
                    getAddressAndSAPInfoFromString(strSAPsInfo, ref FrameParseNode.ucSSAP, ref FrameParseNode.ucDSAP);
                }
                string strDataLen;//帧数据长度字符串
                strDataLen = dataGridView2.Rows[j].Cells[7].Value.ToString();
                // An empty length cell means the row has no user data, so the length becomes 0 and
                // aucData is never allocated. A non-empty cell must be a number from 0 to 255, or
                // Byte.Parse throws.
                if (strDataLen != "")
                {
                    FrameParseNode.ucDataLen = Byte.Parse(strDataLen);
                }
                else
                {
                    FrameParseNode.ucDataLen = 0;
                }

                if (FrameParseNode.ucDataLen > 0)
                {
                    string strData;//帧数据字符串
                    strData = dataGridView2.Rows[j].Cells[8].Value.ToString();

                    // The first ucDataLen tokens are joined with no separators before conversion.
                    // For example, "01 A2 FF" with length 3 becomes "01A2FF". The cell must
                    // therefore hold at least ucDataLen tokens.
                    string[] strData_To_Be_Splitted = strData.Split(' ');
                    string strDataToBeSplitted = "";
                    for (int i = 0; i < FrameParseNode.ucDataLen; i++)
                    {
                        strDataToBeSplitted += strData_To_Be_Splitted[i];
                    }
                    // The array is sized exactly to the data length and passed by ref so
                    // convertStringToByteArray can fill it.
                    FrameParseNode.aucData = new byte[FrameParseNode.ucDataLen];
                    convertStringToByteArray(ref FrameParseNode.aucData, FrameParseNode.ucDataLen, strDataToBeSplitted);
                }
                // The total frame length and the whole-frame bytes are rebuilt in the same way as
                // the user data, but there is no empty-cell guard here, so column 9 must always
                // hold a number.
                string strFrameLen = dataGridView2.Rows[j].Cells[9].Value.ToString();//帧数据总长度字符串
                FrameParseNode.ucFrameLen = Byte.Parse(strFrameLen);
                string strFrameData = dataGridView2.Rows[j].Cells[10].Value.ToString();//帧数据总字符串

                string[] strFrameData_To_Be_Splitted = strFrameData.Split(' ');
                string strFrameDataToBeSplitted = "";
                for (int i = 0; i < FrameParseNode.ucFrameLen; i++)
                {
                    strFrameDataToBeSplitted += strFrameData_To_Be_Splitted[i];
                }
                FrameParseNode.aucFrameData = new byte[FrameParseNode.ucFrameLen];
                convertStringToByteArray(ref FrameParseNode.aucFrameData, FrameParseNode.ucFrameLen, strFrameDataToBeSplitted);

                // A row whose frame type, service, message type and Req/Rsp cells are all empty
                // gets the text "Error" in strErrInfo before it is filtered.
                if ((FrameParseNode.strFrame == "") && (FrameParseNode.strService == "") &&
                    (FrameParseNode.strMsgType == "") && (FrameParseNode.strReqRsp == ""))
                {
                    FrameParseNode.strErrInfo = "Error";
                }

                // When filterViewSingleFrame returns true, the row is left out of the view; every
                // other row is appended to dataGridView3.
                if (filterViewSingleFrame(FrameParseNode) == true)
                {
                    continue;
                }

                displayFrameInListviewTable(dataGridView3, FrameParseNode, iIndex);
            }
            return;
        }

        /*生成信息文本*/
        public string buildInfoPanel(DataGridView DataGridviewTable, int iIndex)
        {
            // The detail text for one row of either grid is built line by line, each line ending
            // in "\r\n". It starts with the frame type (报文类型) and the address text (地址信息), then
            // adds an operation line (操作) chosen from the frame type, service, message type and
            // Req/Rsp cells, and finally any decoded data.
            string strInfo;//信息文本返回值

            strInfo = "";
            string strFrame = DataGridviewTable.Rows[iIndex].Cells[1].Value.ToString();

            strInfo += "报文类型:";
            strInfo += strFrame;
            strInfo += "\r\n";

            strInfo += "地址信息:";
            strInfo += DataGridviewTable.Rows[iIndex].Cells[2].Value.ToString();
            strInfo += "\r\n";

            string strService = DataGridviewTable.Rows[iIndex].Cells[3].Value.ToString();
            string strMsgType = DataGridviewTable.Rows[iIndex].Cells[4].Value.ToString();
            string strReqRsp = DataGridviewTable.Rows[iIndex].Cells[5].Value.ToString();
            string strDataLen = DataGridviewTable.Rows[iIndex].Cells[7].Value.ToString();
            byte ucDataLen = 0;
            if (strDataLen != "")
            {
                ucDataLen = Byte.Parse(strDataLen);
            }
            else
            {
                ucDataLen = 0;
            }
            // The buffer is always MAX_USER_DATA_LEN long, even for rows without data, so every
            // parser receives a non-null array. Only the first ucDataLen bytes are filled; the
            // rest stay zero.
            byte[] aucData = new byte[MAX_USER_DATA_LEN];
            if (ucDataLen > 0)
            {
                string strData;//帧数据字符串
                strData = DataGridviewTable.Rows[iIndex].Cells[8].Value.ToString();

                // This uses the same join as the table refresh: the first ucDataLen
                // space-separated tokens are concatenated, then converted into aucData.
                string[] strData_To_Be_Splitted = strData.Split(' ');
                string strDataToBeSplitted = "";
                for (int i = 0; i < ucDataLen; i++)
                {
                    strDataToBeSplitted += strData_To_Be_Splitted[i];
                }
                convertStringToByteArray(ref aucData, ucDataLen, strDataToBeSplitted);
            }
            // SD4 rows get only a token line and SC rows only a short-acknowledge line; neither
            // hands data to a parser.
            if (strFrame == "SD4")
            {
                strInfo += string.Format("操作:令牌\r\n");
            }
            else if (strFrame == "SC")
            {
                strInfo += string.Format("操作:短确认响应\r\n");
            }
            else if (strFrame == "SD1")
            {
                // For SD1 the service check and the Data_Exch check are independent. A row can get
                // an FDL_Status line and a Data_Exch line, or neither if its cells match none of
                // the cases.
                if ((strService == "FDL_Status") && (strReqRsp == "Req"))
                {
                    strInfo += string.Format("操作:FDL_Status.req\r\n");
                }
                else if ((strService == "Passive") && (strReqRsp == "Rsp"))
                {
                    strInfo += string.Format("操作:FDL_Status.rsp\r\n");
                }

                // Any Req/Rsp value other than "Req", including an empty cell, is shown as a
                // response.
                if (strMsgType == "Data_Exch")
                {
                    if (strReqRsp == "Req")
                    {
                        strInfo += string.Format("操作:Data_Exch.req\r\n");
                    }
                    else
                    {
                        strInfo += string.Format("操作:Data_Exch.rsp\r\n");
                    }
                    parseData_Exch(ref strInfo, ucDataLen, aucData);
                }
            }
            else if (strFrame == "SD2")
            {
                // For SD2 the message type picks both the heading line and the parser that appends
                // the decoded data. A blank line separates the two for every type except Data_Exch
                // and DPV1_Initiate.
                if (strMsgType == "Data_Exch")
                {
                    if (strReqRsp == "Req")
                    {
                        strInfo += string.Format("操作:Data_Exch.req\r\n");
                    }
                    else
                    {
                        strInfo += string.Format("操作:Data_Exch.rsp\r\n");
                    }
                    parseData_Exch(ref strInfo, ucDataLen, aucData);
                }
                else if (strMsgType == "Set_Prm")
                {
                    // For Set_Prm, and likewise for Chk_Cfg, Set_SlaveAddr and Glb_Ctrl below, the
                    // blank line and the parser run for any Req/Rsp value; only the heading line
                    // depends on "Req".
                    if (strReqRsp == "Req")
                    {
                        strInfo += string.Format("操作:Set_Prm.req\r\n");
                    }
                    strInfo += "\r\n";
                    parseSet_Prm_req(ref strInfo, ucDataLen, aucData);
                }
                else if (strMsgType == "Chk_Cfg")
                {
                    if (strReqRsp == "Req")
                    {
                        strInfo += string.Format("操作:Chk_Cfg.req\r\n");
                    }
                    strInfo += "\r\n";
                    parseChk_Cfg_req(ref strInfo, ucDataLen, aucData);
                }
                else if (strMsgType == "Get_Diag")
                {
                    // A Get_Diag request gets only its heading line; diagnostic data is decoded
                    // only on the response side.
                    if (strReqRsp == "Req")
                    {
                        strInfo += string.Format("操作:Get_Diag.req\r\n");
                    }
                    else
                    {
                        strInfo += string.Format("操作:Get_Diag.rsp\r\n");
                        strInfo += "\r\n";
                        parseGet_Diag_rsp(ref strInfo, ucDataLen, aucData);
                    }
                }
                else if (strMsgType == "Set_SlaveAddr")
                {
                    if (strReqRsp == "Req")
                    {
                        strInfo += string.Format("操作:Set_SlaveAddr.req\r\n");
                    }
                    strInfo += "\r\n";
                    parseSet_SlaveAddr_req(ref strInfo, ucDataLen, aucData);
                }
                else if (strMsgType == "Glb_Ctrl")
                {
                    if (strReqRsp == "Req")
                    {
                        strInfo += string.Format("操作:Glb_Ctrl.req\r\n");
                    }
                    strInfo += "\r\n";
                    parseGlb_Ctrl_req(ref strInfo, ucDataLen, aucData);
                }
                else if (strMsgType == "DPV1_Initiate")
                {
                    if (strReqRsp == "Req")
                    {
                        // A DPV1_Initiate request adds no heading here and passes the whole text
                        // to parseDPV1_Initiate_req; a DPV1_Initiate response adds nothing.
                        parseDPV1_Initiate_req(ref strInfo, ucDataLen, aucData);
                    }
                }
            }

            // Frame types other than SD1, SD2, SC and SD4 (for example SD3), and message types not
            // matched above, return only the frame-type and address lines.
            return strInfo;
        }

        /*点击dataGridView2就呼出该*/
        private void dataGridView2_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // An empty grid returns before any cell is read. Header clicks arrive with RowIndex -1
            // and are skipped by the check below.
            if (dataGridView2.RowCount == 0)
            {
                return;
            }
            int iRowIndex = e.RowIndex;
            if (iRowIndex >= 0)
            {
                // Column 8 (user data) goes to richTextBox1 and column 10 (whole frame) goes to
                // richTextBox5. The decoded text replaces whatever textBox2 held before.
                richTextBox1.Text = dataGridView2.Rows[iRowIndex].Cells[8].Value.ToString();//帧数据在窗口richTextBox1中回显
                richTextBox5.Text = dataGridView2.Rows[iRowIndex].Cells[10].Value.ToString();//帧数据在窗口richTextBox5中回显
                string strPanelInfo = "";
                strPanelInfo = buildInfoPanel(dataGridView2, iRowIndex);//详细信息在窗口textBox2中回显
                textBox2.Text = strPanelInfo;
            }
        }

        /*点击dataGridView3就呼出该函数*/
        private void dataGridView3_CellClick(object sender, DataGridViewCellEventArgs e)
        {
           if (dataGridView2.RowCount == 0)
            {
                return;
            }
            int iRowIndex = e.RowIndex;
            if (iRowIndex >= 0)
            {
                // The filtered grid shares textBox2 with dataGridView2 but echoes the bytes into
                // its own two boxes, richTextBox2 and richTextBox4.
                richTextBox2.Text = dataGridView3.Rows[iRowIndex].Cells[8].Value.ToString();//帧数据在窗口richTextBox2中回显
                richTextBox4.Text = dataGridView3.Rows[iRowIndex].Cells[10].Value.ToString();//帧数据在窗口richTextBox4中回显
                string strPanelInfo = "";
                strPanelInfo = buildInfoPanel(dataGridView3, iRowIndex);//详细信息在窗口textBox2中回显
                textBox2.Text = strPanelInfo;
            }
        }

        /*拷贝过滤对象内容子函数*/
        public void copyFilterObj(ref CPROFIBUS_FILTER cFilterObjTarget, CPROFIBUS_FILTER cFilterObjSource)
        {
            // Each flag is copied one by one, and the station list is copied element by element
            // into the target's existing abSelectedDevList. This field list must match
            // compareTwoFilterObj, or a change to a flag missing from either one would go
            // undetected or uncopied.
            cFilterObjTarget.bTK_Checked = cFilterObjSource.bTK_Checked;
            cFilterObjTarget.bStatusReq_Checked = cFilterObjSource.bStatusReq_Checked;
            cFilterObjTarget.bStatusRsp_Checked = cFilterObjSource.bStatusRsp_Checked;
            cFilterObjTarget.bSD1_Checked = cFilterObjSource.bSD1_Checked;
            cFilterObjTarget.bSD2_Checked = cFilterObjSource.bSD2_Checked;
            cFilterObjTarget.bSD3_Checked = cFilterObjSource.bSD3_Checked;
            cFilterObjTarget.bSA_Checked = cFilterObjSource.bSA_Checked;
            cFilterObjTarget.bCorruptedF_Checked = cFilterObjSource.bCorruptedF_Checked;

            cFilterObjTarget.bUserData_Checked = cFilterObjSource.bUserData_Checked;
            cFilterObjTarget.bNoUserData_Checked = cFilterObjSource.bNoUserData_Checked;
            cFilterObjTarget.bBrodcastM_Checked = cFilterObjSource.bBrodcastM_Checked;

            cFilterObjTarget.bAllStations_Checked = cFilterObjSource.bAllStations_Checked;
            // Station addresses 0 to 126 give 127 entries, so both arrays must be at least that
            // long.
            for (int i = 0; i < 127; i++)
            {
                cFilterObjTarget.abSelectedDevList[i] = cFilterObjSource.abSelectedDevList[i];
            }

            cFilterObjTarget.bAnyDPV0_Checked = cFilterObjSource.bAnyDPV0_Checked;
            cFilterObjTarget.bGetDiag_Checked = cFilterObjSource.bGetDiag_Checked;
            cFilterObjTarget.bSetPrm_Checked = cFilterObjSource.bSetPrm_Checked;
            cFilterObjTarget.bChkCfg_Checked = cFilterObjSource.bChkCfg_Checked;
            cFilterObjTarget.bDataExch_Checked = cFilterObjSource.bDataExch_Checked;
            cFilterObjTarget.bGlbControl_Checked = cFilterObjSource.bGlbControl_Checked;
            cFilterObjTarget.bSetSlaveAddr_Checked = cFilterObjSource.bSetSlaveAddr_Checked;
            cFilterObjTarget.bRdInput_Checked = cFilterObjSource.bRdInput_Checked;
            cFilterObjTarget.bRdOutput_Checked = cFilterObjSource.bRdOutput_Checked;

            cFilterObjTarget.bAnyDPV1_Checked = cFilterObjSource.bAnyDPV1_Checked;
            cFilterObjTarget.bInitiate_Checked = cFilterObjSource.bInitiate_Checked;
            cFilterObjTarget.bAbort_Checked = cFilterObjSource.bAbort_Checked;
            cFilterObjTarget.bRead_Checked = cFilterObjSource.bRead_Checked;
            cFilterObjTarget.bWrite_Checked = cFilterObjSource.bWrite_Checked;
            cFilterObjTarget.bDatatransport_Checked = cFilterObjSource.bDatatransport_Checked;
            cFilterObjTarget.bIdle_Checked = cFilterObjSource.bIdle_Checked;
            cFilterObjTarget.bRS_Checked = cFilterObjSource.bRS_Checked;
            cFilterObjTarget.bPoll_Checked = cFilterObjSource.bPoll_Checked;
            cFilterObjTarget.bAlarmSap_Checked = cFilterObjSource.bAlarmSap_Checked;
        }

        /*对比两个过滤对象内容是否相同*/
        public bool compareTwoFilterObj(CPROFIBUS_FILTER cFilterObj_0, CPROFIBUS_FILTER cFilterObj_1)
        {
            // The method returns false at the first flag that differs and true only when every
            // checked field matches. refreshViewDisplay uses the result to skip rebuilding the
            // view when the dialog left the view filter unchanged.
            if (cFilterObj_0.bTK_Checked != cFilterObj_1.bTK_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bStatusReq_Checked != cFilterObj_1.bStatusReq_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bStatusRsp_Checked != cFilterObj_1.bStatusRsp_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bSD1_Checked != cFilterObj_1.bSD1_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bSD2_Checked != cFilterObj_1.bSD2_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bSD3_Checked != cFilterObj_1.bSD3_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bSA_Checked != cFilterObj_1.bSA_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bCorruptedF_Checked != cFilterObj_1.bCorruptedF_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bUserData_Checked != cFilterObj_1.bUserData_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bNoUserData_Checked != cFilterObj_1.bNoUserData_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bBrodcastM_Checked != cFilterObj_1.bBrodcastM_Checked)
            {
                return false;
            }

            if (cFilterObj_0.bAllStations_Checked != cFilterObj_1.bAllStations_Checked)
            {
                return false;
            }
            // The station list is compared only when both filters have "all stations" off. With it
            // on, the address filters return before reading the list, so different selections are
            // treated as equal.
            if ((cFilterObj_0.bAllStations_Checked == false) && (cFilterObj_1.bAllStations_Checked == false))
            {
                for (int i = 0; i < 127; i++)
                {
                    if (cFilterObj_0.abSelectedDevList[i] != cFilterObj_1.abSelectedDevList[i])
                    {
                        return false;
                    }
                }
            }

            if (cFilterObj_0.bAnyDPV0_Checked != cFilterObj_1.bAnyDPV0_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bGetDiag_Checked != cFilterObj_1.bGetDiag_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bSetPrm_Checked != cFilterObj_1.bSetPrm_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bChkCfg_Checked != cFilterObj_1.bChkCfg_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bDataExch_Checked != cFilterObj_1.bDataExch_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bGlbControl_Checked != cFilterObj_1.bGlbControl_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bSetSlaveAddr_Checked != cFilterObj_1.bSetSlaveAddr_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bRdInput_Checked != cFilterObj_1.bRdInput_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bRdOutput_Checked != cFilterObj_1.bRdOutput_Checked)
            {
                return false;
            }

            if (cFilterObj_0.bAnyDPV1_Checked != cFilterObj_1.bAnyDPV1_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bInitiate_Checked != cFilterObj_1.bInitiate_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bAbort_Checked != cFilterObj_1.bAbort_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bRead_Checked != cFilterObj_1.bRead_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bWrite_Checked != cFilterObj_1.bWrite_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bDatatransport_Checked != cFilterObj_1.bDatatransport_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bIdle_Checked != cFilterObj_1.bIdle_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bRS_Checked != cFilterObj_1.bRS_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bPoll_Checked != cFilterObj_1.bPoll_Checked)
            {
                return false;
            }
            if (cFilterObj_0.bAlarmSap_Checked != cFilterObj_1.bAlarmSap_Checked)
            {
                return false;
            }
            return true;
        }

        /*记录过滤函数*/
        private bool recordFilterByAddress(byte ucD_Address, byte ucS_Address)
        {
            /*全部站点默认允许通过*/
            if (cRecordFilterRlt.bAllStations_Checked == true)
            {
                // The method returns true to block a frame and false to let it pass, using
                // cRecordFilterRlt.
                return false;
            }

            /*针对有效地址的情况，判断是否跟已选地址列表中的成员有关*/
            if ((ucD_Address > 126) || (ucS_Address > 126))
            {
                // If either address is above 126, the frame is blocked; this check also keeps the
                // lookups below inside the 127-entry list.
                return true;
            }

            // The frame passes when the list marks either the destination or the source. For
            // example, with only station 5 selected, a frame from 5 to 2 passes and a frame from 3
            // to 2 is blocked.
            for (int i = 0; i < 127; i++)
            {
                /*当有关时，允许通过*/
                if (cRecordFilterRlt.abSelectedDevList[ucD_Address] == true)
                {
                    return false;
                }
                if (cRecordFilterRlt.abSelectedDevList[ucS_Address] == true)
                {
                    return false;
                }
            }
            
            /*当无关时，拦截该帧*/
            return true;
        }

        /*显示过滤函数，过滤条件与记录过滤器的一致*/
        private bool viewFilterByAddress(byte ucD_Address, byte ucS_Address)
        {
            /*全部站点默认允许通过*/
            if (cViewFilterRlt.bAllStations_Checked == true)
            {
                // This applies the same checks as recordFilterByAddress but reads cViewFilterRlt,
                // so the view and record filters can select different stations.
                return false;
            }

            /*针对有效地址的情况，判断是否跟已选地址列表中的成员有关*/
            if ((ucD_Address > 126) || (ucS_Address > 126))
            {
                // Addresses above 126 are blocked here as well, which keeps the indexing within
                // the list.
                return true;
            }

            for (int i = 0; i < 127; i++)
            {
                /*当有关时，允许通过*/
                if (cViewFilterRlt.abSelectedDevList[ucD_Address] == true)
                {
                    return false;
                }
                if (cViewFilterRlt.abSelectedDevList[ucS_Address] == true)
                {
                    return false;
                }
            }

            /*当无关时，拦截该帧*/
            return true;
        }

        /*生成设备信息*/
        public void buildDevInfo(ref string strDevInfo, CPROFIBUS_DEVICE cDeviceNode)
        {
            // The text is appended, not replaced, as three lines each followed by a blank line.
            // They give the address; master (主站) when bDevType is true, otherwise slave (从站); and
            // online (在线) only for DeviceState.ON_LINE, with any other state shown as offline
            // (下线).
            strDevInfo += string.Format("设备地址: {0}\r\n\r\n", cDeviceNode.ucAddress);
            if (cDeviceNode.bDevType == true)
            {
                strDevInfo += string.Format("设备类型: 主站\r\n\r\n");
            }
            else
            {
                strDevInfo += string.Format("设备类型: 从站\r\n\r\n");
            }
            if (cDeviceNode.ucOnLine == DeviceState.ON_LINE)
            {
                strDevInfo += string.Format("设备状态：在线\r\n\r\n");
            }
            else
            {
                strDevInfo += string.Format("设备状态：下线\r\n\r\n");
            }
        }

        /*刷新视图*/
        private void toolStripButton11_Click(object sender, EventArgs e)
        {
            // The refresh button opens the view-filter dialog instead of rebuilding directly, and
            // the grid is rebuilt only if the filter actually changed.
            refreshViewDisplay();
        }

        /*生成字符串信息*/
        public string buildStringTypeInfo(byte ucDataLen, byte[] aucData)
        {
            // The first ucDataLen bytes are written as two-digit uppercase hex separated by single
            // spaces. For example, length 3 of {0x01, 0xA2, 0xFF} gives "01 A2 FF", the same
            // format the table code splits on spaces. A zero length returns an empty string
            // without reading the array.
            string strInfo = "";
            if (ucDataLen == 0)
            {
                return strInfo;
            }
            for (int i = 0; i < (ucDataLen - 1); i++)
            {
                strInfo += string.Format("{0:X2} ", aucData[i]);
            }
            // The last byte is written outside the loop so that no trailing space follows it.
            strInfo += string.Format("{0:X2}", aucData[ucDataLen - 1]);
            return strInfo;
        }

        /// <summary>
        /// The station map puts ten addresses in each row, so the current cell at row r, column c
        /// is address r*10+c; for example, row 4, column 7 is station 47. A known station's details
        /// go to textBox2; otherwise it shows "无此设备！" (no such device).
        /// </summary>
        private void dataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            /*获取选中行偏移值*/
            int iRow = dataGridView1.CurrentCellAddress.Y;
            int iColumn = dataGridView1.CurrentCellAddress.X;
            byte ucAddress = (byte)(iRow * 10 + iColumn);
            // Only results below 127 are looked up. A cell past the last station, such as row 12,
            // column 7 giving 127, clears textBox2.
            if ((ucAddress >= 0) && (ucAddress < 127))
            {
                string strDevInfo = "";
                bool bFind = false;
                // The search stops at the first entry with a matching address, so only one device
                // is shown per address.
                foreach (CPROFIBUS_DEVICE cDeviceNode in asDevicetList)
                {
                    if (cDeviceNode.ucAddress == ucAddress)
                    {
                        buildDevInfo(ref strDevInfo, cDeviceNode);
                        textBox2.Text = strDevInfo;
                        bFind = true;
                        break;
                    }
                }
                if (bFind == false)
                {
                    textBox2.Text = "无此设备！";
                }
            }
            else
            {
                textBox2.Text = "";
            }

        }



        /*设备关闭时迅速掉线*/
        private void offlineLivelistQuickly()
        {
            /*遍历活动表*/
            foreach (CPROFIBUS_DEVICE cDeviceNode in asDevicetList)
            {
                // Each online station is marked offline at once, and its cycle count is set to
                // MAX_OFFLINE_TIMES. bNetworkChanged makes the next refreshLiveListInfo repaint
                // the map.
                if (cDeviceNode.ucOnLine == DeviceState.ON_LINE)
                {
                    cDeviceNode.ucOnLine = DeviceState.OFF_LINK;
                    cDeviceNode.ucCycles = MAX_OFFLINE_TIMES;
                    bNetworkChanged = true;
                }
            }
            // bCloseDev is acted on only by a refresh that also sees bNetworkChanged. That refresh
            // clears asDevicetList and shows zero counts.
            bCloseDev = true;
            return;
        }

        /// <summary>
        /// This runs on each timer2 tick. An online station's ucCycles goes up by one per tick, and
        /// once it reaches MAX_OFFLINE_TIMES the station goes offline. For example, with a limit of
        /// 5, a station at count 0 reaches 5 after five ticks and goes offline on the sixth.
        /// </summary>
        private void refreshLiveListInfo()
        {
            // The counts are gathered only during a repaint, and they count the stations still
            // online after this tick's aging pass.
            int iMasterNumber = 0;//主站数目
            int iSlaveNumber = 0;//从站数目

            /*遍历活动表，刷新收到的信息*/
            foreach (CPROFIBUS_DEVICE cDeviceNode in asDevicetList)
            {
                if (cDeviceNode.ucOnLine == DeviceState.ON_LINE)
                {
                    if (cDeviceNode.ucCycles >= MAX_OFFLINE_TIMES)
                    {
                        cDeviceNode.ucOnLine = DeviceState.OFF_LINK;
                        bNetworkChanged = true;
                    }
                    else
                    {
                        cDeviceNode.ucCycles++;
                    }
                }
            }
            // The map and counts are redrawn only when some station changed state, here or
            // wherever else bNetworkChanged is set. The flag is cleared once the repaint is done.
            if (bNetworkChanged == true)
            {
                foreach (CPROFIBUS_DEVICE cDeviceNode in asDevicetList)
                {
                    // The row and column follow the same ten-per-row layout that
                    // dataGridView1_CellClick reads back; for example, address 47 paints row 4,
                    // column 7.
                    int iRow = cDeviceNode.ucAddress / 10;
                    int iColumn = cDeviceNode.ucAddress % 10;
                    if (cDeviceNode.ucOnLine == DeviceState.ON_LINE)
                    {
                        /*主站*/
                        if (cDeviceNode.bDevType == true)
                        {
                            iMasterNumber++;
                            dataGridView1.Rows[iRow].Cells[iColumn].Style.BackColor = Color.MediumVioletRed;
                        }
                        /*从站*/
                        else
                        {
                            iSlaveNumber++;
                            dataGridView1.Rows[iRow].Cells[iColumn].Style.BackColor = Color.Cyan;
                        }
                    }
                    else
                    {
                        /*掉线*/
                        dataGridView1.Rows[iRow].Cells[iColumn].Style.BackColor = Color.Yellow;
                    }
                }

                /*关闭设备强制掉线*/
                if (bCloseDev == true)
                {
                    // The list is cleared after the cells are painted, so the closed device's
                    // stations stay yellow on the map while both counts drop to zero.
                    bCloseDev = false;
                    
                    /*清空活动表*/
                    asDevicetList.Clear();
                    
                    /*更新显示文本内容*/
                    string strTemp;
                    strTemp = "主站数目：";
                    strTemp += string.Format("{0}      ", 0);
                    strTemp += "从站数目：";
                    strTemp += string.Format("{0}\r\n", 0);
                    richTextBox3.Text = strTemp;
                }
                else
                {
                    /*更新显示文本内容*/
                    string strTemp;
                    strTemp = "主站数目：";
                    strTemp += string.Format("{0}      ", iMasterNumber);
                    strTemp += "从站数目：";
                    strTemp += string.Format("{0}\r\n", iSlaveNumber);
                    richTextBox3.Text = strTemp;
                }
                bNetworkChanged = false;
            }

            return;
        }

        /*定时器2*/
        private void timer2_Tick(object sender, EventArgs e)
        {
            // The list is aged before the map is invalidated, so the redraw shows this tick's
            // colours.
            refreshLiveListInfo();
            // Mono does not repaint a cell when only its style colour changes, so the map is
            // redrawn here.
            dataGridView1.Invalidate();
        }

        /*点击打开记录文件*/
        private void 打开记录文ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The two open menu items and the open toolbar button all call openRecordFile, and
            // every save entry calls saveRecordFile, so their behaviour is changed in one place.
            openRecordFile();
        }

        /*点击保存记录文件*/
        private void 保存记录文件ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            saveRecordFile();
        }

        /*点击关于帮助*/
        private void 关于ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Form4 sFormAbout = new Form4(fVersionNo);
            // Both help dialogs are modal, so the main form waits until they are closed.
            sFormAbout.ShowDialog();
        }

        /*点击使用帮助*/
        private void 使用帮助ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Form3 sFormHelp = new Form3();
            sFormHelp.ShowDialog();
        }


        /*刷新视图函数*/
        private void refreshViewDisplay()
        {
            // The dialog starts from the current view filter, and after it closes its result is
            // read into a new object, whichever way it was closed. cViewFilterRlt is updated and
            // the view rebuilt only when compareTwoFilterObj finds a difference.
            Form2 sFormSetFilter = new Form2(cViewFilterRlt);
            CPROFIBUS_FILTER cFilterObj = new CPROFIBUS_FILTER();
            sFormSetFilter.ShowDialog();
            sFormSetFilter.get_filter_result(ref cFilterObj);

            if (compareTwoFilterObj(cViewFilterRlt, cFilterObj) == false)
            {
                copyFilterObj(ref cViewFilterRlt, cFilterObj);
                displayFrameInListviewWithviewFilterRefresh();//只用刷新视图窗口
            }
            return;
        }

        /*点击设置视图过滤器*/
        private void 设置视图过滤条件ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            refreshViewDisplay();
        }

        /*点击设置记录过滤器*/
        private void 设置记录过滤条件ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Unlike the view filter, the record filter is written straight into cRecordFilterRlt
            // with no comparison and no redraw. Later calls to recordFilterByAddress read the new
            // state.
            Form2 sFormSetFilter = new Form2(cRecordFilterRlt);
            sFormSetFilter.ShowDialog();
            sFormSetFilter.get_filter_result(ref cRecordFilterRlt);
        }

        /*点击退出程序*/
        private void 退出程序ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Exit is refused with a warning while capture is running (未停止记录) or while the serial
            // port is open (未关闭硬件), checked in that order.
            if (bCaptureIsOn)
            {
                MessageBox.Show("未停止记录！", "警告！");
                return;
            }
            if (serialPort1.IsOpen == true)
            {
                MessageBox.Show("未关闭硬件！", "警告！");
                return;
            }
            Application.Exit();
        }

        /*点击打开记录文件按钮*/
        private void toolStripButton6_Click(object sender, EventArgs e)
        {
            openRecordFile();
        }

        /*点击保存记录文件按钮*/
        private void toolStripButton8_Click(object sender, EventArgs e)
        {
            // This button, and both save menu items that follow it, are disabled by choose_device
            // for hardware IDs other than the non-VCP port and strThisHardwareID.
            saveRecordFile();
        }

    /*选择设备*/
        private void choose_device()
        {
            Form8 sFormDevConfig = new Form8();
            // If the dialog is not closed with OK, nothing changes.
            if (sFormDevConfig.ShowDialog() == DialogResult.OK)
            {
                string strCurrComPortNumberTemp = "";
                string strCurrHardwareIDTemp = "";
                string strCurrPasswordTemp = "";
                // device_num is written by ref straight into the form field. A count of zero
                // disables the device functions and clears bCaptureIsOn, while the stored port and
                // hardware ID stay as they were.
                sFormDevConfig.get_user_choices(ref device_num, ref strCurrComPortNumberTemp, ref strCurrHardwareIDTemp, ref strCurrPasswordTemp);
                if (device_num == 0)
                {
                    bCaptureIsOn = false;//提醒设备已关闭
                    disable_device_functions();
                    MessageBox.Show("无连接设备！", "警告！");
                    return;
                }
                else
                {
                    // The stored port, hardware ID and password, and the call to
                    // enable_device_functions, are updated only when the hardware ID or port
                    // differs from the current one. A password change on its own is not stored.
                    if ((strCurrHardwareIDTemp != strCurrHardwareID) ||
                        (strCurrComPortNumberTemp != strCurrComPortNumber))
                    {
                        strCurrHardwareID = strCurrHardwareIDTemp;
                        strCurrComPortNumber = strCurrComPortNumberTemp;
                        strCurrPassword = strCurrPasswordTemp;
                        enable_device_functions();
                    }

                    // There are three tiers. The literal "非VCP端口" (non-VCP port) gets baud
                    // selection, saving and 20000 frames. A hardware ID equal to strThisHardwareID
                    // gets the same but 2000 frames. Any other ID gets the "(Demo)" title, no baud
                    // selection, no saving and 1000 frames.
                    if (strCurrHardwareIDTemp == "非VCP端口")
                    {
                        this.Text = "ProfiViewerCOM";//显示设备名称
                        initiateToolStripComboBox1(true);//设置波特率设置框有效
                        toolStripButton8.Enabled = true;//允许保存记录文件
                        iMaxFrameNums = 20000;
                    }
                    else if (strThisHardwareID == strCurrHardwareIDTemp)
                    {
                        this.Text = "ProfiViewerCOM";//显示设备名称
                        initiateToolStripComboBox1(true);//设置波特率设置框有效
                        toolStripButton8.Enabled = true;//允许保存记录文件
                        iMaxFrameNums = 2000;
                    }
                    else
                    {
                        this.Text = "ProfiViewerCOM(Demo)";//显示设备名称
                        initiateToolStripComboBox1(false);//设置波特率设置框无效
                        toolStripButton8.Enabled = false;//不允许保存记录文件
                        iMaxFrameNums = 1000;
                    }
                    // The save menu items follow the save button, and the frame-limit dialog goes
                    // no higher than the limit this device allows.
                    保存记录文件ToolStripMenuItem.Enabled = toolStripButton8.Enabled;
                    saveToolStripMenuItem.Enabled = toolStripButton8.Enabled;
                    iMaxFrameNumsUpLimit = iMaxFrameNums;
                }
            }
        }

        /*点击选择设备按钮*/
        private void toolStripButton9_Click(object sender, EventArgs e)
        {
            // The toolbar button and the menu item share choose_device.
            choose_device();
        }

        /*点击选择设备菜单*/
        private void 选择设备ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            choose_device();
        }

        private void toolStripButton7_Click(object sender, EventArgs e)
        {
            // The button toggles between two states. In the "设置波特率" (set) state it maps the combo
            // text to iBaudRate and locks the combo. In the "重设波特率" (reset) state it only unlocks
            // the combo and leaves iBaudRate unchanged.
            if (toolStripButton7.Text == "设置波特率")
            {
                if (toolStripComboBox1.Text == "3M")
                {
                    iBaudRate = 3000000;
                }
                else if (toolStripComboBox1.Text == "1.5M")
                {
                    iBaudRate = 1500000;
                }
                else if (toolStripComboBox1.Text == "500k")
                {
                    iBaudRate = 500000;
                }
                else if (toolStripComboBox1.Text == "187.5k")
                {
                    iBaudRate = 187500;
                }
                else if (toolStripComboBox1.Text == "93.75k")
                {
                    iBaudRate = 93750;
                }
                else if (toolStripComboBox1.Text == "45.45k")
                {
                    iBaudRate = 45450;
                }
                else if (toolStripComboBox1.Text == "19.2k")
                {
                    iBaudRate = 19200;
                }
                else if (toolStripComboBox1.Text == "9.6k")
                {
                    iBaudRate = 9600;
                }
                else
                {
                    iBaudRate = 9600;
                }
                toolStripButton7.Text = "重设波特率";
                this.toolStripComboBox1.Enabled = false;
            }
            else if (toolStripButton7.Text == "重设波特率")
            {
                toolStripButton7.Text = "设置波特率";
                this.toolStripComboBox1.Enabled = true;
            }
        }
        
        private void toolStripButton10_Click_1(object sender, EventArgs e)
        {
            // Up to ten rows are removed from the top of dataGridView2, stopping early if the grid
            // empties. dataGridView3 is not rebuilt here.
            for (int i = 0; i < 10 && dataGridView2.Rows.Count > 0; i++)
            {
                dataGridView2.Rows.RemoveAt(0);
            }
            return;
        }

        /*子函数：保存记录文件*/
        private void saveRecordFile()
        {
            // An empty grid produces only a warning, with no dialog and no file.
            if (dataGridView2.Rows.Count == 0)
            {
                MessageBox.Show("无记录！", "警告！");
                return;
            }
            // A Data folder under the current working directory is created if it is missing and
            // used as the dialog's starting folder.
            string currentPath = Directory.GetCurrentDirectory();
            string strNewPath = currentPath + "\\Data";
            if (!Directory.Exists(strNewPath))
            {
                DirectoryInfo TheFolder = new DirectoryInfo(strNewPath);
                TheFolder.Create();
            }
            SaveFileDialog dlg1 = new SaveFileDialog();//构造窗口对象
            dlg1.InitialDirectory = strNewPath;
            dlg1.Filter = "记录文件(*.MRD)|*.MRD|所有文件(*.*)|*.*";
            dlg1.RestoreDirectory = true;
            dlg1.FilterIndex = 1;
            string filename = "";
            if (dlg1.ShowDialog() == DialogResult.OK)
            {
                filename = dlg1.FileName;
                string fileExtension = Path.GetExtension(filename);
                if (filename != "")
                {
                    // Only names ending in ".mrd" or ".MRD" are written. Any other extension,
                    // including mixed case such as ".Mrd", makes the method return without writing
                    // anything.
                    if ((fileExtension == ".mrd") || (fileExtension == ".MRD"))
                    {
                        /*打开文件*/
                        StreamWriter mrd_file = new StreamWriter(filename);
                        /*写入文件头*/
                        //先输入记录文件长度
                        string strNumberOfFrameStored;
                        // The first line holds the row count in decimal, followed by one line per
                        // row.
                        strNumberOfFrameStored = string.Format("{0:D}", dataGridView2.Rows.Count);
                        mrd_file.WriteLine(strNumberOfFrameStored);
                        /*依次写入所有的帧*/
                        string strRecord = "";
                        for (int iRowNum = 0; iRowNum < dataGridView2.Rows.Count; iRowNum++)
                        {
                            // Each line joins columns 0 to 10 with single spaces. Empty text
                            // columns become placeholders such as no_Address or no_SAPs, so no
                            // field is left as nothing between two separators.
                            strRecord = "";
                            /*帧时间*/
                            strRecord = dataGridView2.Rows[iRowNum].Cells[0].Value.ToString();
                            strRecord += " ";
                            /*帧类型*/
                            strRecord += dataGridView2.Rows[iRowNum].Cells[1].Value.ToString();
                            strRecord += " ";
                            /*地址信息*/
                            if (dataGridView2.Rows[iRowNum].Cells[2].Value.ToString() == "")
                            {
                                strRecord += "no_Address";
                            }
                            else
                            {
                                strRecord += dataGridView2.Rows[iRowNum].Cells[2].Value.ToString();
                            }
                            strRecord += " ";
                            /*功能*/
                            if (dataGridView2.Rows[iRowNum].Cells[3].Value.ToString() == "")
                            {
                                strRecord += "no_Service";
                            }
                            else
                            {
                                strRecord += dataGridView2.Rows[iRowNum].Cells[3].Value.ToString();
                            }
                            strRecord += " ";
                            /*消息类型*/
                            if (dataGridView2.Rows[iRowNum].Cells[4].Value.ToString() == "")
                            {
                                strRecord += "no_MsgType";
                            }
                            else
                            {
                                strRecord += dataGridView2.Rows[iRowNum].Cells[4].Value.ToString();
                            }
                            strRecord += " ";
                            /*Req/Rsp*/
                            if (dataGridView2.Rows[iRowNum].Cells[5].Value.ToString() == "")
                            {
                                strRecord += "no_Req/Rsp";
                            }
                            else
                            {
                                strRecord += dataGridView2.Rows[iRowNum].Cells[5].Value.ToString();
                            }
                            strRecord += " ";
                            /*SAPs*/
                            if (dataGridView2.Rows[iRowNum].Cells[6].Value.ToString() == "")
                            {
                                strRecord += "no_SAPs";
                            }
                            else
                            {
                                strRecord += dataGridView2.Rows[iRowNum].Cells[6].Value.ToString();
                            }
                            strRecord += " ";
                            /*数据长度*/
                            string strTemp;
                            byte ucDataLen;
                            strTemp = dataGridView2.Rows[iRowNum].Cells[7].Value.ToString();
                            if (strTemp == "")
                            {
                                ucDataLen = 0x00;
                            }
                            else
                            {
                                ucDataLen = Byte.Parse(strTemp);
                            }
                            // The length is re-formatted from the parsed byte, so an empty cell is
                            // written as 0 and a non-numeric one throws.
                            strTemp = string.Format("{0:d}", ucDataLen);
                            strRecord += strTemp;
                            strRecord += " ";
                            /*数据*/
                            if (ucDataLen > 0)
                            {
                                strRecord += dataGridView2.Rows[iRowNum].Cells[8].Value.ToString();
                            }
                            else
                            {
                                strRecord += "no_Data";
                            }
                            strRecord += " ";
                            /*帧长*/
                            string strTemp1;
                            byte ucFrameLen;
                            // The frame length gets the same empty-to-0 treatment and
                            // re-formatting as the data length.
                            strTemp1 = dataGridView2.Rows[iRowNum].Cells[9].Value.ToString();
                            if (strTemp1 == "")
                            {
                                ucFrameLen = 0x00;
                            }
                            else
                            {
                                ucFrameLen = Byte.Parse(strTemp1);
                            }
                            strTemp1 = string.Format("{0:d}", ucFrameLen);
                            strRecord += strTemp1;
                            strRecord += " ";
                            /*帧数据*/
                            strRecord += dataGridView2.Rows[iRowNum].Cells[10].Value.ToString();

                            /*记录写入文件*/
                            mrd_file.WriteLine(strRecord);
                        }
                        /*关闭文件*/
                        mrd_file.Flush();
                        mrd_file.Close();
                    }
                }
            }
            return;
        }

        /*点击保存记录文件*/
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // This menu item's Enabled state follows toolStripButton8, which choose_device sets.
            saveRecordFile();
        }

        /*点击打开记录文件*/
        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            openRecordFile();
        }


    }//class Form1 _END
}//namespace ProfibusViewer _END
