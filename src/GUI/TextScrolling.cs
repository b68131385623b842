namespace XEL.GUI
{
}
