/*
 * Builds a page asking whether to use the transaction guarantee service and reports the answer.
 * The constructor lays out a title, a question, a grey hint and two buttons through PageHelper.
 * Either button writes "01" or "00" into the shared PreDecryptionVo and then publishes
 * IsUseGuaranteeEvent with the same code.
 */
using App_EncryptUtility.PreDecryption.Entity;
using App_EncryptUtility.PreDecryption.Entity.Vo;
using App_EncryptUtility.PreDecryption.EventHandle;
using EventAggregator.Core;
using System.Drawing;
using System.Windows.Forms;

namespace App_EncryptUtility.PreDecryption.Forms.BusinessPage
{
    /// <summary>
    /// 是否使用交易担保服务（NeedAssure：01 使用，00 不使用），由用户选择
    /// </summary>
    public class UseGuaranteeControl : UserControl
    {
        private readonly PreDecryptionVo preDecryptionVo;

        public UseGuaranteeControl(PreDecryptionVo preDecryptionVo)
        {
            this.preDecryptionVo = preDecryptionVo;
            PageHelper.InitPage(this, "交易担保服务");
            PageHelper.AddLabel(this, "lblAsk", "是否使用交易担保服务？", 150, 12F);
            PageHelper.AddLabel(this, "lblHint", "使用担保服务时，解密结果经担保服务上链存证后导出投标文件", 190, 9F, Color.FromArgb(153, 153, 153));
            PageHelper.AddButton(this, "btnUse", "使用担保服务", 240, 260, (s, e) => Choose("01"));
            PageHelper.AddButton(this, "btnNotUse", "不使用", 440, 260, (s, e) => Choose("00"), false);
        }

        /// <summary>
        /// The code is stored on the shared view object before publishing, so a subscriber that
        /// reads preDecryptionVo.NeedAssure already sees the new value.
        /// </summary>
        private void Choose(string needAssure)
        {
            preDecryptionVo.NeedAssure = needAssure;
            EventBus.Default.GetEvent<IsUseGuaranteeEvent>().Publish(new PreDecryptQRCodeEntity { Success = true, NeedAssure = needAssure });
        }
    }
}
