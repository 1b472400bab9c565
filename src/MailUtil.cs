/*
 * Sends one plain-text mail through an SMTP server on the given port, with no credentials or
 * encryption set. The body is encoded as ISO-2022-JP, while the subject keeps the default
 * encoding.
 */
using System;
using System.Text;

using System.Net.Mail;
using System.Windows.Forms;

using torrelio;

namespace torrelio
{
    // メール送信クラス
    // sendの引数にはメール送信に必要な情報一式を渡し、最後に引数を引き渡したメールの送信処理を実行
    public abstract class MailUtil
    {
        public static void send(
            string smtpServer,
            int smtpPort,
            string fromAddress,
            string toAddresses,
            string subjectStr,
            string bodyStr)
        {
            string[] toList = null;

            // Recipients are split on semicolons with empty parts dropped, so a trailing or
            // doubled semicolon adds no recipient. A malformed address throws before any
            // connection is made.
            toList = toAddresses.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);


            // Messageインスタンスを生成
            MailMessage mail = new MailMessage();

            // 送信者のアドレスをMailAddessに登録
            mail.From = new MailAddress(fromAddress);

            // 送信先アドレスをMailAddessに登録
            // 複数登録する場合は、一行ごとにTo.Addする
            foreach (string to in toList)
            {
                mail.To.Add(new MailAddress(to));
            }

            // 件名
            mail.Subject = subjectStr;
            //メールの本文の文字コード
            mail.BodyEncoding = System.Text.Encoding.GetEncoding("ISO-2022-JP");

            // HTMLは OFF
            mail.IsBodyHtml = false;

            // 本文
            mail.Body = bodyStr;



            // SmtpClientを初期化
            SmtpClient smtp = new SmtpClient();
            // メールサーバのアドレス
            smtp.Host = smtpServer;
            // port番号
            smtp.Port = smtpPort;

            // メール送信（送信後も失敗時も、接続とメッセージを閉じる）
            try
            {
                // Send errors reach the caller once both objects are disposed.
                smtp.Send(mail);
            }
            finally
            {
                smtp.Dispose();
                mail.Dispose();
            }
        }
    }
}
