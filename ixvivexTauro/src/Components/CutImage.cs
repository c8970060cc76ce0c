/*
 * A user control that lets the user pick, crop or capture a picture and shows it in a picture box
 * with add, remove and optional camera buttons. Adding a file opens frmCropImage when the picture
 * exceeds the crop area in either dimension, a camera capture is resized to ResizedImage, and
 * removing falls back to the picture box's initial image. Each user action stores its result in
 * imageCrop, sets ImageChanged to true and ends in UpdatePictureBox, while the ImageCrop setter
 * loads an image with ImageChanged false. AreaCropImage and the Resize handler keep the crop area
 * and the control size tied together.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using _ixvivex.Tauro.Utils;
using _ixvivex.Funcoes;

namespace _ixvivex.Tauro.Components
{
    public partial class CutImage : UserControl
    {
        /// <summary>
        /// Current picture, or null when none is set; shared by the property, the button handlers
        /// and the capture handler.
        /// </summary>
        [Category("alriRia Properties")]
        [Description("")]
        private Image imageCrop;
        private Boolean takePhoto;
        private Boolean modePreview;
        /// <summary>
        /// Both sizes start at 162x76, the initial size of the picture box.
        /// </summary>
        private Size areaCropImage = new Size(162, 76);
        private Size resizedImage = new Size(162, 76);
        public Image ImageCrop
        {
            get
            {
                return imageCrop;
            }
            set
            {
                imageCrop = value;
                // An image set from code counts as unchanged; only the add, remove and capture
                // actions set ImageChanged to true.
                ImageChanged = false;
                UpdatePictureBox(value);
            }
        }
        /// <summary>
        /// Lets the owner tell whether the user replaced or removed the picture since it was last
        /// set through ImageCrop.
        /// </summary>
        public Boolean ImageChanged { get; private set; }
        [Category("alriRia Properties")]
        [Description("Habilita a opção de tirar uma foto por um dispositivo de vídeo.")]
        public Boolean TakePhoto
        {
            get
            {
                return takePhoto;
            }
            set
            {
                takePhoto = value;
                this.btnTirarFoto.Visible = takePhoto;
            }
        }
        [Category("alriRia Properties")]
        [Description("")]
        public Boolean ModePreview
        {
            get
            {
                return modePreview;
            }
            set
            {
                modePreview = value;
                // Preview mode hides add and remove so the picture can only be viewed; the camera
                // button follows TakePhoto alone.
                if (modePreview)
                {
                    this.btnAdicionar.Visible = false;
                    this.btnRemover.Visible = false;
                }
                else
                {
                    this.btnAdicionar.Visible = true;
                    this.btnRemover.Visible = true;
                }
            }
        }
        [Category("alriRia Properties")]
        [Description("Tamanho do retângulo de corte.")]
        public Size AreaCropImage
        {
            get
            {
                return areaCropImage;
            }
            set
            {
                // Width is held at least 50 and Height at least 24, and the control grows by 14
                // and 40 pixels around the area; e.g. (200, 100) gives a 214x140 control, while
                // (30, 20) gives an area of 50x24 in a 64x64 control. Setting Width and Height
                // raises Resize, whose handler copies the picture box size back into
                // areaCropImage.
                if (value.Width > 50)
                {
                    areaCropImage.Width = value.Width;
                    this.Width = value.Width + 14;
                }
                else
                {
                    areaCropImage.Width = 50;
                    this.Width = 64;
                }
                if (value.Height > 24)
                {
                    areaCropImage.Height = value.Height;
                    this.Height = value.Height + 40;
                }
                else
                {
                    areaCropImage.Height = 24;
                    this.Height = 64;
                }
            }
        }

        [Category("alriRia Properties")]
        [Description("Permite tirar uma foto com o tamanho maior, para posteriormente ser redimensionado.")]
        public Size ResizedImage
        {
            get
            {
                return resizedImage;
            }
            set
            {
                // value is a copy of the Size struct, so raising it here changes only what is
                // stored; e.g. (100, 50) against a 162x76 area is stored as 162x76.
                if (value.Width < AreaCropImage.Width)
                {
                    value.Width = AreaCropImage.Width;
                }
                if (value.Height < AreaCropImage.Height)
                {
                    value.Height = AreaCropImage.Height;
                }
                resizedImage = value;
            }
        }

        public CutImage()
        {
            InitializeComponent();
        }

        private void btnAdicionar_Click(object sender, EventArgs e)
        {
            if (DialogResult.OK == openFileDialog.ShowDialog())
            {
                Image image = Image.FromFile(openFileDialog.FileName);

                // Only an image larger than the crop area in width or height goes through the crop
                // dialog; a smaller or equal one is shown as it is. Cancelling the dialog keeps
                // the previous picture.
                if (image.Size.Width > areaCropImage.Width || image.Size.Height > areaCropImage.Height)
                {
                    using (frmCropImage frmCrop = new frmCropImage(areaCropImage, image))
                    {
                        if (DialogResult.OK == frmCrop.ShowDialog())
                        {
                            this.pbImage.SizeMode = PictureBoxSizeMode.StretchImage;
                            this.imageCrop = frmCrop.RetImage;
                            ImageChanged = true;
                            UpdatePictureBox(this.imageCrop);
                        }
                    }
                    // The crop dialog works on its own copy and RetImage is a new bitmap, so the
                    // loaded image is disposed here and the file is released.
                    image.Dispose();
                }
                else
                {
                    this.pbImage.SizeMode = PictureBoxSizeMode.StretchImage;
                    imageCrop = image;
                    ImageChanged = true;
                    UpdatePictureBox(imageCrop);
                }
            }
        }

        private void btnRemover_Click(object sender, EventArgs e)
        {
            this.pbImage.Invalidate();
            this.pnImage.Padding = new Padding(0);
            // Clearing the image makes UpdatePictureBox show the initial image centred.
            imageCrop = null;
            ImageChanged = true;
            UpdatePictureBox(imageCrop);
        }

        private void CutImage_Resize(object sender, EventArgs e)
        {
            // Keeps the control at least 64x64, then takes the crop area from the picture box,
            // whose anchors make it follow the control's size.
            if (this.Width <= 64)
            {
                this.Width = 64;
            }
            if (this.Height <= 64)
            {
                this.Height = 64;
            }

            areaCropImage.Width = pbImage.Width;
            areaCropImage.Height = pbImage.Height;
        }

        private void btnTirarFoto_Click(object sender, EventArgs e)
        {
            // The form gets ResizedImage and reports captured frames through OnCaptureFrame,
            // handled by FrmVideoDevice_OnCaptureImage.
            frmVideoDevice frmWebCam = new frmVideoDevice(resizedImage);
            frmWebCam.OnCaptureFrame += new frmVideoDevice.OnCaptureFrameEventHandler(FrmVideoDevice_OnCaptureImage);
            frmWebCam.Start();
        }

        /// <summary>
        /// Evento que retorna o frame em uma imagem redimensionada
        /// </summary>
        private void FrmVideoDevice_OnCaptureImage(object sender, _ixvivex.Tauro.Components.WebcamView.WebCamEventArgs e)
        {
            frmVideoDevice frmVideo = (frmVideoDevice)sender;
            // The capture form is closed when a frame arrives, and the frame is scaled to
            // ResizedImage before it is stored.
            frmVideo.Close();
            this.pbImage.SizeMode = PictureBoxSizeMode.StretchImage;
            imageCrop = ExtendedMethods.Resize(e.Image, this.ResizedImage);
            ImageChanged = true;
            UpdatePictureBox(imageCrop);
        }

        private void UpdatePictureBox(Image image)
        {
            // Null shows the picture box's InitialImage centred; otherwise the image is assigned
            // and the size mode already set by the caller is kept, which is StretchImage for the
            // user actions.
            if (image == null)
            {
                pbImage.Image = pbImage.InitialImage;
                this.pbImage.SizeMode = PictureBoxSizeMode.CenterImage;
                return;
            }
            pbImage.Image = image;
        }
    }
}
