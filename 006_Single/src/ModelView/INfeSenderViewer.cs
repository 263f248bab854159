/*
 * Callbacks reporting each stage of sending an Nfe, from generating and signing through to its
 * result, plus showing and closing the viewer.
 */
namespace Single.ModelView;

public interface INfeSenderViewer
{
    void Gerando();
    void Assinando();
    void Assinado(string chave);
    void Validando();
    void Enviando();
    void Result(Model.Nfe nfe);
    void Clear();
    void ShowViewer(bool multi);
    void CloseViewer();
}
