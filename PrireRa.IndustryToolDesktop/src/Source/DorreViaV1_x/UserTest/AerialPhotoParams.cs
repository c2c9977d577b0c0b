namespace PrireRa.IndustryToolDesktop.ViewModel
{
}
