/*
 * Decodes captured Profibus frames and module configuration bytes into display text for the viewer
 * form, and handles some of its menu, link and shutdown events. decode_MsgType takes a parsed
 * frame node by reference and writes only its strMsgType, choosing a name from the service name,
 * the source and destination SAP numbers and, for some SAP pairs, the first data byte; checks run
 * in a fixed order and the first match wins. parseCfg_Data walks a configuration byte array one
 * entry at a time and appends a readable module list to a caller-owned string. The remaining
 * handlers open dialogs or links, and Dispose warns when the serial port is still open.
 */
using System;
using System.Windows.Forms;
using System.IO.Ports;

using System.Diagnostics;

namespace ProfibusViewer
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Classifies one frame in place, and strMsgType is the only field it writes. Because the
        /// node is passed by ref, the caller sees the change. Some paths return without writing,
        /// and the field then keeps whatever value it held on entry: for example, SAP 51 to 51 with
        /// a code other than 0x5E or 0x5F.
        /// </summary>
        public void decode_MsgType(ref CFRAME_PARSE_NODE cFrameParseNode)
        {
            byte ucSSAP; byte ucDSAP;
            ucSSAP = cFrameParseNode.ucSSAP;
            ucDSAP = cFrameParseNode.ucDSAP;
            // FDL status requests and passive responses get an empty type before any SAP is looked
            // at.
            if ((cFrameParseNode.strService == "FDL_Status" && cFrameParseNode.strReqRsp == "Req") ||
                    (cFrameParseNode.strService == "Passive" && cFrameParseNode.strReqRsp == "Rsp"))
            {
                cFrameParseNode.strMsgType = "";
                return;
            }
            // Token frames are named by their service alone, and no SAP or data byte is read.
            if (cFrameParseNode.strService == "Token")
            {
                cFrameParseNode.strMsgType = "Token" ;
                return;
            }
            // A frame with both SAP fields zero is mapped to data exchange. From here until the
            // data byte is read below, the checks use only the two SAPs.
            if (ucSSAP == 0 && ucDSAP == 0)
            {
                cFrameParseNode.strMsgType = "Data_Exch" ; return;
            }

            // The both-62 test has to come before the pair tests below, which all have 62 on one
            // side.
            if (ucSSAP == 62 && ucDSAP == 62)
            {
                cFrameParseNode.strMsgType = "Chk_Cfg" ; return;
            }
            // Most of the pairs from here on match in either direction, so a frame and one with
            // the SAPs swapped get the same name. For example, SSAP 61 with DSAP 62 also yields
            // Set_Prm.
            if ((ucSSAP == 62 && ucDSAP == 61) || (ucSSAP == 61 && ucDSAP == 62))
            {
                cFrameParseNode.strMsgType = "Set_Prm" ;
                return;
            }
            if ((ucSSAP == 62 && ucDSAP == 60) || (ucSSAP == 60 && ucDSAP == 62))
            {
                cFrameParseNode.strMsgType = "Get_Diag" ;
                return;
            }
            if ((ucSSAP == 62 && ucDSAP == 59) || (ucSSAP == 59 && ucDSAP == 62))
            {
                cFrameParseNode.strMsgType  = "Get_Cfg" ;
                return;
            }
            // Unlike its neighbours, this test matches only one direction, SSAP 62 to DSAP 58. The
            // swapped pair falls through to the later checks.
            if (ucSSAP == 62 && ucDSAP == 58)
            {
                cFrameParseNode.strMsgType = "Glb_Ctrl" ;
                return;
            }
            if ((ucSSAP == 62 && ucDSAP == 57) || (ucSSAP == 57 && ucDSAP == 62))
            {
                cFrameParseNode.strMsgType = "Rd_OutP" ;
                return;
            }
            if ((ucSSAP == 62 && ucDSAP == 56) || (ucSSAP == 56 && ucDSAP == 62))
            {
                cFrameParseNode.strMsgType = "Rd_InP" ;
                return;
            }
            if ((ucSSAP == 62 && ucDSAP == 55) || (ucSSAP == 55 && ucDSAP == 62))
            {
                cFrameParseNode.strMsgType = "Set_SlaveAddr" ;
                return;
            }

            byte ucSrvCode;
            // Every check below treats the first data byte as a service code, so any frame that
            // reaches this point needs aucData to hold at least one byte. Frames matched above
            // never read it.
            ucSrvCode = cFrameParseNode.aucData[0];

            // A 51-to-51 frame always returns here. An unmatched code leaves strMsgType unchanged
            // instead of marking it unknown.
            if (ucSSAP == 51  && ucDSAP == 51)
            {
                if (ucSrvCode == 0x5E)
                {
                    cFrameParseNode.strMsgType = "DS Read" ;
                    return;
                }
                if (ucSrvCode == 0x5F)
                {
                    cFrameParseNode.strMsgType = "DS Write" ;
                    return;
                }
                return;
            }
            // Code 0x57 names an initiate both here, for SSAP 50 to DSAP 49, and in the block
            // below, for SSAP 0..48 to DSAP 50.
            if (ucSSAP == 50 && ucDSAP == 49 && ucSrvCode == 0x57)
            {
                cFrameParseNode.strMsgType = "DPV1_Initiate" ;
                return;
            }
            // The pair SSAP 49 to DSAP 50 is named only with code 0x56. With any other code it
            // matches none of the later blocks and ends as unknown_type.
            if (ucSSAP == 49 && ucDSAP == 50 && ucSrvCode == 0x56)
            {
                cFrameParseNode.strMsgType  = "DPV1_RM";
                return;
            }
            // For a byte, ucDSAP >= 0x00 always holds, so the range test comes down to ucDSAP <=
            // 48. Example: SSAP 50, DSAP 5 and code 0x00 give DPV1_Poll.
            if (ucSSAP == 50 && ucDSAP >= 0x00 && ucDSAP <= 48 && ucSrvCode == 0x00)
            {
                cFrameParseNode.strMsgType  = "DPV1_Poll";
                return;
            }
            // Frames from SAPs 0..48 to SAP 50 with any other code go on to the read/write block
            // below.
            if (ucDSAP == 50 && ucSSAP >= 0x00 && ucSSAP <= 48)
            {

                if (ucSrvCode == 0x57)
                {
                    cFrameParseNode.strMsgType = "DPV1_Initiate" ;
                    return;
                }

                // 0xD7 is 0x57 with the top bit set, and the code names that variant as the error
                // form of the initiate. The same pairing appears below for 0x51/0xD1 and
                // 0x5C/0xDC.
                if (ucSrvCode == 0xD7)
                {
                    cFrameParseNode.strMsgType = "DPV1_Initiate_Err";
                    return;
                }
            }
            // Read, write and transport codes apply in both directions between SAP 50 and SAPs
            // 0..48. A code that matches none of them falls through to the next block, which
            // repeats the same range test.
            if ((ucSSAP == 50 && ucDSAP >= 0x00 && ucDSAP <= 48) ||
                    (ucDSAP == 50 && ucSSAP >= 0x00 && ucSSAP <= 48))
            {
                if (ucSrvCode == 0x5E)
                {
                    cFrameParseNode.strMsgType = "DPV1_Read" ;
                    return;
                }
                if (ucSrvCode == 0x5F)
                {
                    cFrameParseNode.strMsgType = "DPV1_Write" ;
                    return;
                }
                if (ucSrvCode == 0x51)
                {
                    cFrameParseNode.strMsgType = "DPV1_Transport" ;
                    return;
                }
                if (ucSrvCode == 0xD1)
                {
                    cFrameParseNode.strMsgType = "DPV1_Transport_Err" ;
                    return;
                }
            }
            // This repeats the range test above so that idle is checked in both directions before
            // the exit that applies to one direction only.
            if ((ucSSAP == 50 && ucDSAP >= 0x00 && ucDSAP <= 48) ||
                    (ucDSAP == 50 && ucSSAP >= 0x00 && ucSSAP <= 48))
            {
                if (ucSrvCode == 0x48)
                {
                    cFrameParseNode.strMsgType = "DPV1_Idle";

                    return;
                }
                // Only frames from SAP 50 go on to the abort check below.
                if (ucDSAP == 50)
                    return;
            }
            // This block is reached only by SSAP 50 to DSAP 0..48 frames whose code matched
            // nothing earlier. Any code other than 0x58 returns with strMsgType unchanged.
            if (ucSSAP == 50 && ucDSAP >= 0x00 && ucDSAP <= 48)
            {
                if (ucSrvCode == 0x58)
                {
                    cFrameParseNode.strMsgType = "DPV1_Abort";
                    return;
                }
                return;
            }
            // Alarm acknowledge pairs SAP 50 and SAP 51 in either direction. Other codes return
            // without setting a type.
            if ((ucSSAP == 50 && ucDSAP == 51) || (ucSSAP == 51 && ucDSAP == 50))
            {
                if (ucSrvCode == 0x5C)
                {
                    cFrameParseNode.strMsgType = "DPV1_Alarm_Ack" ;
                    return;
                }
                if (ucSrvCode == 0xDC)
                {
                    cFrameParseNode.strMsgType = "DPV1_Alarm_Ack_Err";
                    return;
                }
                return;
            }
            // Only frames that no block above claimed and returned from get this explicit marker.
            cFrameParseNode.strMsgType = "unknown_type";
            return;
        }
        /// <summary>
        /// Appends to strCfgInfo and keeps its existing text, so a caller that wants a fresh list
        /// clears the string first. ucCfg_Len bounds the loop, and each pass consumes one whole
        /// entry by moving i past all of that entry's bytes.
        /// </summary>
        public void parseCfg_Data(ref string strCfgInfo, byte[] aucCfg_Data, byte ucCfg_Len)
        {
            int i = 0, j;
            byte byTmp;
            byte ucTmp, ucInLen, ucOutLen, ucManuLen;
            strCfgInfo += string.Format("ModuleInfo:\r\n");
            while (i < ucCfg_Len)
            {
                // Bits 4-5 of the header byte pick the entry format. 0 is the special format with
                // separate length bytes, and 1..3 are compact input, output, or input-plus-output
                // entries that the header alone describes. Two bits give exactly four values, so
                // every header lands in a case.
                byTmp = (byte)(aucCfg_Data[i] & 0x30);
                byTmp = (byte)(byTmp >> 4);
                switch (byTmp)
                {
                    case 0://Special format
                        {
                            // In the special format, bits 0-1 give the number of trailing
                            // manufacturer bytes (0..3), and bits 6-7 say which length bytes
                            // follow the header.
                            ucManuLen = (byte)(aucCfg_Data[i] & 0x03);
                            ucTmp = (byte)(aucCfg_Data[i] & 0xC0);
                            ucTmp = (byte)(ucTmp >> 6);
                            strCfgInfo += string.Format("\r\n");
                            switch (ucTmp)
                            {
                                // With no length bytes, the entry is the header plus its
                                // manufacturer bytes. Those bytes are skipped without being
                                // printed, so this case adds only a blank line.
                                case 0:
                                    {
                                        i++;
                                        i = i + ucManuLen;
                                        break;
                                    }
                                case 1:	//Input Module
                                    {
                                        i++;

                                        // The length byte holds size minus one in bits 0-5, so
                                        // 0x05 means 6 units. Bit 7 adds the whole marker, and bit
                                        // 6 picks words over bytes. Example: header 0x42 (input,
                                        // manu length 2), then length byte 0x05, then two bytes,
                                        // prints InputM: 6(byte) and consumes 4 bytes.
                                        ucInLen = (byte)(aucCfg_Data[i] & 0x3F);
                                        ucInLen++;

                                        if ((aucCfg_Data[i] & 0x80) == 0x80)
                                        {
                                            if ((aucCfg_Data[i] & 0x40) == 0x40)
                                                strCfgInfo += string.Format("InputM: {0}(whole/word)\r\n", ucInLen);
                                            else
                                                strCfgInfo += string.Format("InputM: {0}(whole/byte)\r\n", ucInLen);
                                        }
                                        else
                                            if ((aucCfg_Data[i] & 0x40) == 0x40)
                                                strCfgInfo += string.Format("InputM: {0}(word)\r\n", ucInLen);
                                            else
                                                strCfgInfo += string.Format("InputM: {0}(byte)\r\n", ucInLen);

                                        strCfgInfo += string.Format("ManuSpecificData:\r\n");

                                        // i now points past the length byte, at the first
                                        // manufacturer byte. These bytes are printed as hex and
                                        // then skipped.
                                        i++;
                                        for (j = 0; j < ucManuLen; j++)
                                            strCfgInfo += string.Format("{0:X2} ", aucCfg_Data[i + j]);
                                        strCfgInfo += "\r\n";
                                        i = i + ucManuLen;
                                        break;
                                    }
                                case 2:	//Output Module
                                    {
                                        i++;

                                        // The output length byte is decoded the same way as in the
                                        // input case.
                                        ucOutLen = (byte)(aucCfg_Data[i] & 0x3F);
                                        ucOutLen++;

                                        if ((aucCfg_Data[i] & 0x80) == 0x80)
                                        {
                                            if ((aucCfg_Data[i] & 0x40) == 0x40)
                                                strCfgInfo += string.Format("OutputM: {0}(whole/word)\r\n", ucOutLen);
                                            else
                                                strCfgInfo += string.Format("OutputM: {0}(whole/byte)\r\n", ucOutLen);
                                        }
                                        else
                                            if ((aucCfg_Data[i] & 0x40) == 0x40)
                                                strCfgInfo += string.Format("OutputM: {0}(word)\r\n", ucOutLen);
                                            else
                                                strCfgInfo += string.Format("OutputM: {0}(byte)\r\n", ucOutLen);

                                        strCfgInfo += string.Format("ManuSpecificData:\r\n");
                                        i++;
                                        for (j = 0; j < ucManuLen; j++)
                                            strCfgInfo += string.Format("{0:X2} ", aucCfg_Data[i + j]);
                                        strCfgInfo += "\r\n";
                                        i = i + ucManuLen;
                                        break;
                                    }
                                // Here both an input and an output length byte follow the header.
                                // For example, header 0xC1 gives ucManuLen 1, so the entry takes 1
                                // + 2 + 1 = 4 bytes.
                                case 3:	//Input Module & Output Module
                                    {
                                        i++;

                                        ucInLen = (byte)(aucCfg_Data[i] & 0x3F);
                                        ucInLen++;

                                        if ((aucCfg_Data[i] & 0x80) == 0x80)
                                        {
                                            if ((aucCfg_Data[i] & 0x40) == 0x40)
                                                strCfgInfo += string.Format("InputM: {0}(whole/word)\r\n", ucInLen);
                                            else
                                                strCfgInfo += string.Format("InputM: {0}(whole/byte)\r\n", ucInLen);
                                        }
                                        else
                                            if ((aucCfg_Data[i] & 0x40) == 0x40)
                                                strCfgInfo += string.Format("InputM: {0}(word)\r\n", ucInLen);
                                            else
                                                strCfgInfo += string.Format("InputM: {0}(byte)\r\n", ucInLen);
                                        // The output length byte comes directly after the input
                                        // one, before the manufacturer bytes.
                                        i++;

                                        ucOutLen = (byte)(aucCfg_Data[i] & 0x3F);
                                        ucOutLen++;

                                        if ((aucCfg_Data[i] & 0x80) == 0x80)
                                        {
                                            if ((aucCfg_Data[i] & 0x40) == 0x40)
                                                strCfgInfo += string.Format("OutputM: {0}(whole/word)\r\n", ucOutLen);
                                            else
                                                strCfgInfo += string.Format("OutputM: {0}(whole/byte)\r\n", ucOutLen);
                                        }
                                        else
                                            if ((aucCfg_Data[i] & 0x40) == 0x40)
                                                strCfgInfo += string.Format("OutputM: {0}(word)\r\n", ucOutLen);
                                            else
                                                strCfgInfo += string.Format("OutputM: {0}(byte)\r\n", ucOutLen);

                                        strCfgInfo += string.Format("ManuSpecificData:\r\n");

                                        i++;
                                        // Bytes here are printed with a leading space, while the
                                        // single-direction cases use a trailing space.
                                        for (j = 0; j < ucManuLen; j++)
                                            strCfgInfo += string.Format(" {0:X2}", aucCfg_Data[i + j]);
                                        strCfgInfo += "\r\n";
                                        i = i + ucManuLen;
                                        break;
                                    }
                            }
                            break;
                        }
                    case 0x1:	//Local identifier format only input
                        {
                            strCfgInfo += string.Format("\r\n");

                            // Compact formats keep size minus one in bits 0-3, so one entry can
                            // describe at most 16 units. Example: header 0x13 prints InputM:
                            // 4(byte), and the entry is a single byte long.
                            ucTmp = (byte)(aucCfg_Data[i] & 0x0F);
                            ucTmp++;

                            if ((aucCfg_Data[i] & 0x80) == 0x80)
                            {
                                if ((aucCfg_Data[i] & 0x40) == 0x40)
                                    strCfgInfo += string.Format("InputM: {0}(while/word)\r\n", ucTmp);
                                else
                                    strCfgInfo += string.Format("InputM: {0}(while/bytes)\r\n", ucTmp);
                            }
                            else
                                if ((aucCfg_Data[i] & 0x40) == 0x40)
                                    strCfgInfo += string.Format("InputM: {0}(word)\r\n", ucTmp);
                                else
                                    strCfgInfo += string.Format("InputM: {0}(byte)\r\n", ucTmp);
                            // A compact entry is just its header byte, so the index moves by one.
                            i++;
                            break;
                        }
                    case 0x2:	//Local identifier format only output
                        {
                            strCfgInfo += string.Format("\r\n");


                            // Example: header 0xE0 has bits 4-5 equal to 2, size 0+1 = 1, and bits
                            // 7 and 6 set, so it prints OutputM: 1(whole/word).
                            ucTmp = (byte)(aucCfg_Data[i] & 0x0F);
                            ucTmp++;

                            if ((aucCfg_Data[i] & 0x80) == 0x80)
                            {
                                if ((aucCfg_Data[i] & 0x40) == 0x40)
                                    strCfgInfo += string.Format("OutputM: {0}(whole/word)\r\n", ucTmp);
                                else
                                    strCfgInfo += string.Format("OutputM: {0}(whole/byte)\r\n", ucTmp);
                            }
                            else
                                if ((aucCfg_Data[i] & 0x40) == 0x40)
                                    strCfgInfo += string.Format("OutputM: {0}(word)\r\n", ucTmp);
                                else
                                    strCfgInfo += string.Format("OutputM: {0}(byte)\r\n", ucTmp);
                            i++;
                            break;
                        }
                    case 0x3:	//Local identifier format input/output
                        {
                            strCfgInfo += string.Format("\r\n");

                            // One size field serves both directions, so the input and output
                            // lengths are always equal here. Example: header 0x31 gives 2 bytes in
                            // and 2 bytes out.
                            ucInLen = (byte)(aucCfg_Data[i] & 0x0F);
                            ucInLen++;
                            ucOutLen = ucInLen;

                            if ((aucCfg_Data[i] & 0x80) == 0x80)
                            {
                                if ((aucCfg_Data[i] & 0x40) == 0x40)
                                {
                                    strCfgInfo += string.Format("InputM: {0}(whole/word)\r\n", ucInLen);
                                    strCfgInfo += string.Format("OutputM: {0}(whole/word)\r\n", ucOutLen);
                                }
                                else
                                {
                                    strCfgInfo += string.Format("InputM: {0}(whole/byte)\r\n", ucInLen);
                                    strCfgInfo += string.Format("OutputM: {0}(whole/byte)\r\n", ucOutLen);
                                }
                            }
                            else
                                if ((aucCfg_Data[i] & 0x40) == 0x40)
                                {
                                    strCfgInfo += string.Format("InputM: {0}(word)\r\n", ucInLen);
                                    strCfgInfo += string.Format("OutputM: {0}(word)\r\n", ucOutLen);
                                }
                                else
                                {
                                    strCfgInfo += string.Format("InputM: {0}(byte)\r\n", ucInLen);
                                    strCfgInfo += string.Format("OutputM: {0}(byte)\r\n", ucOutLen);
                                }
                            i++;
                            break;
                        }
                }
            }
        }

        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            // The dialog receives the current frame limit together with its lower and upper
            // bounds.
            Form7 f=new Form7(iMaxFrameNums,iMaxFrameNumsLowLimit,iMaxFrameNumsUpLimit);
            if (f.ShowDialog() == DialogResult.OK)
            {
                // The running-capture check happens only after the dialog returns OK. A value
                // chosen while capturing therefore brings up the warning and is dropped, and
                // iMaxFrameNums stays as it was.
                if (bCaptureIsOn == true)
                {
                    MessageBox.Show("请先停止记录！", "警告！");
                    return;
                }
                // get_setting_result writes the chosen value straight into the field through ref.
                f.get_setting_result(ref iMaxFrameNums);
            }
        }

        private void 使用说明ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Form3 is shown modally, so this handler blocks until that form closes.
            Form3 f = new Form3();
            f.ShowDialog();
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Process.Start passes the address to the shell, which opens it in the default
            // browser. The picture box handler below opens the same address.
            System.Diagnostics.Process.Start("http://www.vendor.example");
        }

        private void pictureBox1_Click_1(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.vendor.example");
        }

        private void toolStripStatusLabel10_Click(object sender, EventArgs e)
        {
            // With a mailto target, the shell starts the default mail client with the support
            // address filled in.
            System.Diagnostics.Process.Start("mailto:support@vendor.example");
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // While the serial port is open this shows a warning; disposing the components then
            // closes the port.
            if (this.serialPort1.IsOpen)
            {
                // MessageBox.Show is modal, so disposal pauses until the warning is dismissed. It
                // does not stop the form from being disposed.
                MessageBox.Show("未关闭硬件！", "警告！");
            }
            // components is the designer's container and can be null, hence the check. Managed
            // parts are released only when disposing is true, not on the finalizer path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Base disposal runs last in every case, after this form's own resources.
            base.Dispose(disposing);
        }
    }
}
