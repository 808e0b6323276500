/*
 * Displays a static about page: the XAML layout is compiled ahead of time, and the constructor
 * loads it and then fills one named text element with a fixed Arabic-language paragraph.
 */
using LorvoNia.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorvoNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            // This must run first, because it builds the XAML elements and assigns the txtAbout
            // field; without it, the next line would reference a null field.
            InitializeComponent();
            // Setting the text here overrides any text given to this element in the XAML.
            txtAbout.Text = "جائت فكره البرنامج من متابعتي الى بعض صفحات الفيس بك مثل إزدحامات بغداد او اتحاد التكسي و اتحاد التيكو. حيث لاحظت الكثير من الأسأله عن أماكن في بغداد مثل دوائر , أطباء , صيدليات , محلات ,صيانه السيارات و الكثير من الأسألة.... وقد اعجبني العدد الكبير من المشتركين بهذه الصفحات ممن يقومون بالأجابة و المساعده. .... مشكله صفحات الفيس بك  انه الأسئله و الأجوبه سوف تختفي في اسفل الصفحه بعد فتره و يصبح من الصعب الوصول اليها. و من هنا جائت فكره البرنامج. حيث يقوم أي مستخدم بتسجيل المواقع التي يعتقد انها محمه و تساعد الأخرين. عند تسجيل المكان سيتم اخذ الأحداثيات من التلفون. بهذه الطريقه سيكون من الممكن إعطاء الخارطه الى أي مشترك اخر بطريقه سهلة و لا توجد فيها صعوبه.... الموقع خدمي و يعتمد على مساهماتكم و مشاركاتكم. لهذا سيكون نجاحه بكم و فائدته تعود عليكم. شكرا لتعاونكم معنا";
        }
    }
}
